// Engine stand-in: a plain replacement for the engine's Transform: a position and a rotation.
namespace UnityEngine
{
    /// <summary>
    /// Position and rotation of a GameObject in the world.
    /// </summary>
    public class Transform : Component
    {
        public Vector3 position { get; set; } = Vector3.zero;

        public Quaternion rotation { get; set; } = Quaternion.identity;

        /// <summary>
        /// Moves a world point into this transform's local space.
        /// </summary>
        public Vector3 InverseTransformPoint(Vector3 rPoint)
        {
            return Quaternion.Inverse(rotation) * (rPoint - position);
        }
    }
}
