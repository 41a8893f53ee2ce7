using UnityEngine;

using com.ootii.Actors;
using com.ootii.Actors.AnimationControllers;
using com.ootii.Actors.Combat;
using com.ootii.MotionControllerPacks.Example;

namespace com.ootii.MotionControllerPacks.Tests
{
    /// <summary>
    /// Test helper: the archer as the start builds it, with shortcuts to hand it combat messages
    /// from an enemy and to run frames with the animator set by full path names.
    /// </summary>
    internal class Archer
    {
        public const string PATH = "Base Layer.Bow_Utilities-SM.";

        public MotionController Controller { get; } = Program.CreateArcher();
        public GameObject Enemy { get; } = new GameObject("Enemy");

        public ActorController Actor { get { return Controller.gameObject.GetComponent<ActorController>(); } }
        public Animator Animator { get { return Controller.gameObject.GetComponent<Animator>(); } }
        public MotionControllerMotion ActiveMotion { get { return Controller._MotionLayers[0].ActiveMotion; } }
        public AnimatorLayerState LayerState { get { return Controller.State.AnimatorStates[0]; } }

        /// <summary>
        /// Hands the controller a message from the enemy that hit the archer at the world point.
        /// </summary>
        public CombatMessage Send(int rID, float rX, float rY, float rZ)
        {
            CombatMessage lMessage = new CombatMessage { ID = rID, Attacker = Enemy, Defender = Controller.gameObject, HitPoint = new Vector3(rX, rY, rZ) };
            Controller.OnMessageReceived(lMessage);
            return lMessage;
        }

        /// <summary>
        /// Runs a frame with the layer in the state at the normalized time, with no transition.
        /// </summary>
        public void Frame(string rState, float rTime = 0f)
        {
            Animator.Play(PATH + rState, 0, rTime);
            Controller.Update(1f / 60f);
        }

        /// <summary>
        /// Runs a frame during the entry transition into the state.
        /// </summary>
        public void EntryFrame(string rState)
        {
            Animator.SetTransition("Entry -> " + PATH + rState, 0);
            Controller.Update(1f / 60f);
        }
    }
}
