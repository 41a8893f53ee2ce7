// Framework replacement: a small working stand-in for the motion-controller framework's controller
// state: the phase and parameter that each animator layer is given.
namespace com.ootii.Actors.AnimationControllers
{
    /// <summary>
    /// The motion phase and motion parameter of one animator layer.
    /// </summary>
    public struct AnimatorLayerState
    {
        public int MotionPhase;
        public int MotionParameter;
    }

    /// <summary>
    /// The controller's state, with one entry per animator layer.
    /// </summary>
    public class MotionControllerState
    {
        public AnimatorLayerState[] AnimatorStates;
    }
}
