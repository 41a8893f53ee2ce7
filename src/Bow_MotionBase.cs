using com.ootii.Actors.AnimationControllers;

namespace com.ootii.MotionControllerPacks
{
    /// <summary>
    /// Base of the archery pack's motions.
    /// </summary>
    public abstract class Bow_MotionBase : MotionControllerMotion
    {
        /// <summary>
        /// Default Constructor
        /// </summary>
        public Bow_MotionBase()
            : base()
        {
        }

        /// <summary>
        /// Constructor that sets the controller the motion is for.
        /// </summary>
        /// <param name="rController">Controller the motion is built for</param>
        public Bow_MotionBase(MotionController rController)
            : base(rController)
        {
        }
    }
}
