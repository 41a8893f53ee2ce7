// Framework replacement: a small working stand-in for the motion-controller framework's layer.
using System.Collections.Generic;

namespace com.ootii.Actors.AnimationControllers
{
    /// <summary>
    /// One animator layer's motions, at most one of them active, and what the animator plays on it.
    /// </summary>
    public class MotionControllerLayer
    {
        /// <summary>
        /// Index of the animator layer; the controller's layers take 0, 1, ... in order.
        /// </summary>
        public int _AnimatorLayerIndex = 0;

        public List<MotionControllerMotion> _Motions = new List<MotionControllerMotion>();

        /// <summary>
        /// Current state, transition (0 for none) and normalized time, read each frame.
        /// </summary>
        public int _AnimatorStateID = 0;
        public int _AnimatorTransitionID = 0;
        public float _AnimatorStateNormalizedTime = 0f;

        public MotionControllerMotion ActiveMotion { get; internal set; }
    }
}
