namespace com.ootii.MotionControllerPacks
{
    /// <summary>
    /// Describes the archery pack that the bow motions belong to.
    /// </summary>
    public class ArcheryPackDefinition
    {
        /// <summary>
        /// Name of the pack, written into each motion's _Pack.
        /// </summary>
        public const string PackName = "Archery";
    }
}
