using System;
using UnityEngine;

using com.ootii.Actors.AnimationControllers;
using com.ootii.Actors.Combat;
using com.ootii.Geometry;
using com.ootii.Messages;

namespace com.ootii.MotionControllerPacks
{
    /// <summary>
    /// Support animations for dying that work with the archery pack.
    /// </summary>
    [MotionDescription("Support animations for dying that work with the archery pack.")]
    [MotionName("Bow - Death")]
    public class Bow_Death : Bow_MotionBase
    {
        /// <summary>
        /// Constants that define phase values specific to this motion
        /// </summary>
        public const int PHASE_UNKNOWN = 0;
        /// <summary>
        /// This phase must differ from Bow_Damaged's 29300, so the animator can tell death from a
        /// hit reaction.
        /// </summary>
        public const int PHASE_START = 29301;
        /// <summary>
        /// This flag makes the collision cleanup in Update run once per activation. Activate resets
        /// it.
        /// </summary>
        private bool mIsClean = false;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public Bow_Death()
            : base()
        {
            _Pack = ArcheryPackDefinition.PackName;
            _Category = 9;
            // Priority 40 is above Bow_Damaged's 30, so death wins when both want the layer.
            _Priority = 40f;
            _ActionAlias = string.Empty;
        }

        /// <summary>
        /// Constructor that sets the controller the motion is for.
        /// </summary>
        /// <param name="rController">Controller the motion is built for</param>
        public Bow_Death(MotionController rController)
            : base(rController)
        {
            _Pack = ArcheryPackDefinition.PackName;
            _Category = 9;
            _Priority = 40f;
            // An empty alias means no input starts this motion. It is started only by a kill
            // message.
            _ActionAlias = string.Empty;
        }

        /// <summary>
        /// Called to initialize the motion right after its been constructed and added to the
        /// motion controller
        /// </summary>
        public override void Awake()
        {
            base.Awake();
        }

        /// <summary>
        /// Tests if the motor should be started. If so, we go ahead and do it
        /// </summary>
        /// <returns></returns>
        public override bool TestActivate()
        {
            // TestActivate never returns true. Death starts only from OnMessageReceived.
            if (!mIsStartable) { return false; }
            if (!mMotionController.IsGrounded) { return false; }

            // Stance
            if (mActorController.State.Stance != 10) { return false; }

            // Reject immediately to abort the test
            return false;
        }

        /// <summary>
        /// Tests if the motion should continue. If it shouldn't, it's shut down.
        /// </summary>
        /// <returns></returns>
        public override bool TestUpdate()
        {
            // Death never ends itself. The motion stays active after the fall finishes.
            return true;
        }

        /// <summary>
        /// Tests if the motion can be interrupted and another my start
        /// </summary>
        /// <param name="rMotion">Motion that wants to interrupt (this motion can reject it)</param>
        /// <returns>Boolean if this motion can be interrupted</returns>
        public override bool TestInterruption(MotionControllerMotion rMotion)
        {
            // Nothing may interrupt death once it starts.
            return false;
        }

        /// <summary>
        /// Method called when the motion is activated
        /// </summary>
        /// <param name="rPrevMotion">Motion that this motion is taking over for</param>
        /// <returns>Boolean if the motion was activated</returns>
        public override bool Activate(MotionControllerMotion rPrevMotion)
        {
            // The cleanup flag is reset so a reactivated character loses its body shapes again at
            // 60% through the fall.
            mIsClean = false;
            // Pushback is turned on for the first part of the fall. Update turns it off later.
            mActorController.AllowPushback = true;
            // Parameter carries the hit angle from OnMessageReceived, so the animator can pick the
            // forward or backward death.
            mMotionController.SetAnimatorMotionPhase(mMotionLayer._AnimatorLayerIndex, PHASE_START, Parameter, false);

            return base.Activate(rPrevMotion);
        }

        /// <summary>
        /// Called when a motion is about to be deactivated. This is called just before the integrated
        /// transition occurs... which is why it's not in MotionControllerMotion specifically.
        /// </summary>
        public override void Deactivate()
        {
            base.Deactivate();
        }

        /// <summary>
        /// Allows the motion to modify the root motion that was computed by the MotionController.
        /// </summary>
        /// <param name="rDeltaTime">Time that has passed since the last frame.</param>
        /// <param name="rUpdateIndex">Index of the update being performed.</param>
        /// <param name="rMovement">Root motion movement to apply</param>
        /// <param name="rRotation">Root motion rotation to apply.</param>
        public override void UpdateRootMotion(float rDeltaTime, int rUpdateIndex, ref Vector3 rMovement, ref Quaternion rRotation)
        {
            // Root movement is dropped only for the backward death. The forward death still
            // applies its root motion.
            if (mMotionLayer._AnimatorStateID == STATE_standing_death_backward_01)
            {
                rMovement = Vector3.zero;
            }
        }

        /// <summary>
        /// Update is called every frame, if the MonoBehaviour is enabled.
        /// </summary>
        public override void Update(float rDeltaTime, int rUpdateIndex)
        {
            // First, we reset our motion phase. We do this here to make sure the phase reset is seen by all.
            if (mMotionLayer._AnimatorTransitionID == TRANS_EntryState_standing_death_forward_01 ||
                mMotionLayer._AnimatorTransitionID == TRANS_EntryState_standing_death_backward_01)
            {
                // The phase is cleared once the entry transition is seen, so the death clip is not
                // re-entered every frame.
                mMotionController.SetAnimatorMotionPhase(mMotionLayer._AnimatorLayerIndex, Bow_Death.PHASE_UNKNOWN, 0, true);
            }

            // Disable pushback for the fall down animation to avoid weird sliding
            if (mMotionLayer._AnimatorStateID == Bow_Death.STATE_standing_death_forward_01 ||
                mMotionLayer._AnimatorStateID == Bow_Death.STATE_standing_death_backward_01)
            {
                // Cleanup runs once, after 60% of the fall clip has played (normalized time 0.6).
                // Before that, the body keeps its collision shapes and pushback.
                if (!mIsClean && mMotionLayer._AnimatorStateNormalizedTime > 0.6f)
                {
                    mIsClean = true;
                    // Pushback is turned off before the shapes are removed, so the falling body
                    // doesn't slide.
                    mActorController.AllowPushback = false;
                    // Removing the body shapes lets other characters pass through the corpse. It
                    // happens once, guarded by mIsClean.
                    mActorController.RemoveBodyShapes();
                }
            }
        }

        /// <summary>
        /// Method called whenever a message we registered with this object
        /// is sent. 
        /// </summary>
        /// <param name="rMessage">Message that was received</param>
        public override void OnMessageReceived(IMessage rMessage)
        {
            if (rMessage == null) { return; }
            // Only stance values 10 and 0 play this death. In other stances the kill message is
            // left unhandled.
            if (mActorController.State.Stance != 10 && mActorController.State.Stance != 0) { return; }

            CombatMessage lMessage = rMessage as CombatMessage;
            if (lMessage != null)
            {
                if (lMessage.Attacker == mMotionController.gameObject) { }
                else if (lMessage.Defender == mMotionController.gameObject)
                {
                    // Only kill messages start death. Damage messages are left for Bow_Damaged.
                    if (lMessage.ID == CombatMessage.MSG_DEFENDER_KILLED)
                    {
                        // A second kill message while already dying is ignored and stays
                        // unhandled.
                        if (!mIsActive)
                        {
                            // The hit point is moved into local space, so the angle is relative to
                            // the character's facing.
                            Vector3 lHitPoint = mMotionController._Transform.InverseTransformPoint(lMessage.HitPoint);
                            Vector3 lHitVector = (lHitPoint - Vector3.zero).normalized;
                            // The angle is measured around up from local forward. Example: a hit
                            // straight ahead gives 0, and the int cast truncates 12.9 to 12.
                            float lHitAngle = Vector3Ext.HorizontalAngleTo(Vector3.forward, lHitVector, Vector3.up);

                            mMotionController.ActivateMotion(this, (int)lHitAngle);
                            // The message is marked handled only when death actually starts.
                            lMessage.IsHandled = true;
                        }
                    }
                }
            }
        }

        public override bool HasAutoGeneratedCode
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// These IDs stay -1 until LoadAnimatorData runs. They are static, shared across Bow_Death
        /// instances, and separate from Bow_Damaged's copies.
        /// </summary>
        public static int STATE_IdlePose = -1;
        public static int STATE_standing_death_forward_01 = -1;
        public static int STATE_standing_death_backward_01 = -1;
        public static int STATE_standing_react_small_from_front = -1;
        public static int STATE_standing_react_small_from_headshot = -1;
        public static int STATE_standing_idle_01 = -1;
        public static int STATE_standing_disarm_bow = -1;
        public static int TRANS_AnyState_standing_react_small_from_headshot = -1;
        public static int TRANS_EntryState_standing_react_small_from_headshot = -1;
        public static int TRANS_AnyState_standing_react_small_from_front = -1;
        public static int TRANS_EntryState_standing_react_small_from_front = -1;
        public static int TRANS_AnyState_standing_death_forward_01 = -1;
        public static int TRANS_EntryState_standing_death_forward_01 = -1;
        public static int TRANS_AnyState_standing_death_backward_01 = -1;
        public static int TRANS_EntryState_standing_death_backward_01 = -1;
        public static int TRANS_standing_react_small_from_front_standing_idle_01 = -1;
        public static int TRANS_standing_react_small_from_front_standing_disarm_bow = -1;
        public static int TRANS_standing_react_small_from_headshot_standing_idle_01 = -1;
        public static int TRANS_standing_react_small_from_headshot_standing_disarm_bow = -1;
        public static int TRANS_standing_disarm_bow_IdlePose = -1;

        /// <summary>
        /// Lets the motion know if it's currently in a state the script can use.
        /// </summary>
        public override bool IsInMotionState
        {
            get
            {
                // The state is checked first. The transition list covers frames where the layer is
                // still blending into one of these states.
                int lStateFullPathID = mMotionLayer._AnimatorStateID;
                int lTransitionFullPathID = mMotionLayer._AnimatorTransitionID;

                if (lStateFullPathID == STATE_IdlePose) { return true; }
                else if (lStateFullPathID == STATE_standing_death_forward_01) { return true; }
                else if (lStateFullPathID == STATE_standing_death_backward_01) { return true; }
                else if (lStateFullPathID == STATE_standing_react_small_from_front) { return true; }
                else if (lStateFullPathID == STATE_standing_react_small_from_headshot) { return true; }
                else if (lStateFullPathID == STATE_standing_idle_01) { return true; }
                else if (lStateFullPathID == STATE_standing_disarm_bow) { return true; }
                if (lTransitionFullPathID == TRANS_AnyState_standing_react_small_from_headshot) { return true; }
                else if (lTransitionFullPathID == TRANS_EntryState_standing_react_small_from_headshot) { return true; }
                else if (lTransitionFullPathID == TRANS_AnyState_standing_react_small_from_front) { return true; }
                else if (lTransitionFullPathID == TRANS_EntryState_standing_react_small_from_front) { return true; }
                else if (lTransitionFullPathID == TRANS_AnyState_standing_death_forward_01) { return true; }
                else if (lTransitionFullPathID == TRANS_EntryState_standing_death_forward_01) { return true; }
                else if (lTransitionFullPathID == TRANS_AnyState_standing_death_backward_01) { return true; }
                else if (lTransitionFullPathID == TRANS_EntryState_standing_death_backward_01) { return true; }
                else if (lTransitionFullPathID == TRANS_AnyState_standing_react_small_from_headshot) { return true; }
                else if (lTransitionFullPathID == TRANS_EntryState_standing_react_small_from_headshot) { return true; }
                else if (lTransitionFullPathID == TRANS_AnyState_standing_death_backward_01) { return true; }
                else if (lTransitionFullPathID == TRANS_EntryState_standing_death_backward_01) { return true; }
                else if (lTransitionFullPathID == TRANS_standing_react_small_from_front_standing_idle_01) { return true; }
                else if (lTransitionFullPathID == TRANS_standing_react_small_from_front_standing_disarm_bow) { return true; }
                else if (lTransitionFullPathID == TRANS_standing_react_small_from_headshot_standing_idle_01) { return true; }
                else if (lTransitionFullPathID == TRANS_standing_react_small_from_headshot_standing_disarm_bow) { return true; }
                else if (lTransitionFullPathID == TRANS_standing_disarm_bow_IdlePose) { return true; }

                // Anything not listed belongs to another motion.
                return false;
            }
        }

        /// <summary>
        /// Determines if the state is supported by this motion
        /// </summary>
        /// <param name="rStateID">State ID to test</param>
        /// <returns></returns>
        public override bool IsMotionState(int rStateID)
        {
            // This overload checks states only and ignores transitions in progress.
            if (rStateID == STATE_IdlePose) { return true; }
            else if (rStateID == STATE_standing_death_forward_01) { return true; }
            else if (rStateID == STATE_standing_death_backward_01) { return true; }
            else if (rStateID == STATE_standing_react_small_from_front) { return true; }
            else if (rStateID == STATE_standing_react_small_from_headshot) { return true; }
            else if (rStateID == STATE_standing_idle_01) { return true; }
            else if (rStateID == STATE_standing_disarm_bow) { return true; }

            return false;
        }

        /// <summary>
        /// Determines if the state is supported by this motion
        /// </summary>
        /// <param name="rStateID">State ID to test</param>
        /// <param name="rTransitionID">Transition ID to test</param>
        /// <returns></returns>
        public override bool IsMotionState(int rStateID, int rTransitionID)
        {
            // This overload checks the state, then falls back to the transition ID.
            if (rStateID == STATE_IdlePose) { return true; }
            else if (rStateID == STATE_standing_death_forward_01) { return true; }
            else if (rStateID == STATE_standing_death_backward_01) { return true; }
            else if (rStateID == STATE_standing_react_small_from_front) { return true; }
            else if (rStateID == STATE_standing_react_small_from_headshot) { return true; }
            else if (rStateID == STATE_standing_idle_01) { return true; }
            else if (rStateID == STATE_standing_disarm_bow) { return true; }

            if (rTransitionID == TRANS_AnyState_standing_react_small_from_headshot) { return true; }
            else if (rTransitionID == TRANS_EntryState_standing_react_small_from_headshot) { return true; }
            else if (rTransitionID == TRANS_AnyState_standing_react_small_from_front) { return true; }
            else if (rTransitionID == TRANS_EntryState_standing_react_small_from_front) { return true; }
            else if (rTransitionID == TRANS_AnyState_standing_death_forward_01) { return true; }
            else if (rTransitionID == TRANS_EntryState_standing_death_forward_01) { return true; }
            else if (rTransitionID == TRANS_AnyState_standing_death_backward_01) { return true; }
            else if (rTransitionID == TRANS_EntryState_standing_death_backward_01) { return true; }
            else if (rTransitionID == TRANS_AnyState_standing_react_small_from_headshot) { return true; }
            else if (rTransitionID == TRANS_EntryState_standing_react_small_from_headshot) { return true; }
            else if (rTransitionID == TRANS_AnyState_standing_death_backward_01) { return true; }
            else if (rTransitionID == TRANS_EntryState_standing_death_backward_01) { return true; }
            else if (rTransitionID == TRANS_standing_react_small_from_front_standing_idle_01) { return true; }
            else if (rTransitionID == TRANS_standing_react_small_from_front_standing_disarm_bow) { return true; }
            else if (rTransitionID == TRANS_standing_react_small_from_headshot_standing_idle_01) { return true; }
            else if (rTransitionID == TRANS_standing_react_small_from_headshot_standing_disarm_bow) { return true; }
            else if (rTransitionID == TRANS_standing_disarm_bow_IdlePose) { return true; }

            return false;
        }

        /// <summary>
        /// Registers the animator state and transition names used by this motion and stores their IDs
        /// </summary>
        public override void LoadAnimatorData()
        {
            // The names must match the animator's full paths. Without a match, the death states
            // are never recognised, and the root-motion and cleanup checks never fire.
            TRANS_AnyState_standing_react_small_from_headshot = mMotionController.AddAnimatorName("AnyState -> Base Layer.Bow_Utilities-SM.standing_react_small_from_headshot");
            TRANS_EntryState_standing_react_small_from_headshot = mMotionController.AddAnimatorName("Entry -> Base Layer.Bow_Utilities-SM.standing_react_small_from_headshot");
            TRANS_AnyState_standing_react_small_from_front = mMotionController.AddAnimatorName("AnyState -> Base Layer.Bow_Utilities-SM.standing_react_small_from_front");
            TRANS_EntryState_standing_react_small_from_front = mMotionController.AddAnimatorName("Entry -> Base Layer.Bow_Utilities-SM.standing_react_small_from_front");
            TRANS_AnyState_standing_death_forward_01 = mMotionController.AddAnimatorName("AnyState -> Base Layer.Bow_Utilities-SM.standing_death_forward_01");
            TRANS_EntryState_standing_death_forward_01 = mMotionController.AddAnimatorName("Entry -> Base Layer.Bow_Utilities-SM.standing_death_forward_01");
            TRANS_AnyState_standing_death_backward_01 = mMotionController.AddAnimatorName("AnyState -> Base Layer.Bow_Utilities-SM.standing_death_backward_01");
            TRANS_EntryState_standing_death_backward_01 = mMotionController.AddAnimatorName("Entry -> Base Layer.Bow_Utilities-SM.standing_death_backward_01");
            TRANS_AnyState_standing_react_small_from_headshot = mMotionController.AddAnimatorName("AnyState -> Base Layer.Bow_Utilities-SM.standing_react_small_from_headshot");
            TRANS_EntryState_standing_react_small_from_headshot = mMotionController.AddAnimatorName("Entry -> Base Layer.Bow_Utilities-SM.standing_react_small_from_headshot");
            TRANS_AnyState_standing_death_backward_01 = mMotionController.AddAnimatorName("AnyState -> Base Layer.Bow_Utilities-SM.standing_death_backward_01");
            TRANS_EntryState_standing_death_backward_01 = mMotionController.AddAnimatorName("Entry -> Base Layer.Bow_Utilities-SM.standing_death_backward_01");

            STATE_IdlePose = mMotionController.AddAnimatorName("Base Layer.Bow_Utilities-SM.IdlePose");
            STATE_standing_death_forward_01 = mMotionController.AddAnimatorName("Base Layer.Bow_Utilities-SM.standing_death_forward_01");
            STATE_standing_death_backward_01 = mMotionController.AddAnimatorName("Base Layer.Bow_Utilities-SM.standing_death_backward_01");
            STATE_standing_react_small_from_front = mMotionController.AddAnimatorName("Base Layer.Bow_Utilities-SM.standing_react_small_from_front");
            TRANS_standing_react_small_from_front_standing_idle_01 = mMotionController.AddAnimatorName("Base Layer.Bow_Utilities-SM.standing_react_small_from_front -> Base Layer.Bow_Utilities-SM.standing_idle_01");
            TRANS_standing_react_small_from_front_standing_disarm_bow = mMotionController.AddAnimatorName("Base Layer.Bow_Utilities-SM.standing_react_small_from_front -> Base Layer.Bow_Utilities-SM.standing_disarm_bow");
            STATE_standing_react_small_from_headshot = mMotionController.AddAnimatorName("Base Layer.Bow_Utilities-SM.standing_react_small_from_headshot");
            TRANS_standing_react_small_from_headshot_standing_idle_01 = mMotionController.AddAnimatorName("Base Layer.Bow_Utilities-SM.standing_react_small_from_headshot -> Base Layer.Bow_Utilities-SM.standing_idle_01");
            TRANS_standing_react_small_from_headshot_standing_disarm_bow = mMotionController.AddAnimatorName("Base Layer.Bow_Utilities-SM.standing_react_small_from_headshot -> Base Layer.Bow_Utilities-SM.standing_disarm_bow");
            STATE_standing_idle_01 = mMotionController.AddAnimatorName("Base Layer.Bow_Utilities-SM.standing_idle_01");
            STATE_standing_disarm_bow = mMotionController.AddAnimatorName("Base Layer.Bow_Utilities-SM.standing_disarm_bow");
            TRANS_standing_disarm_bow_IdlePose = mMotionController.AddAnimatorName("Base Layer.Bow_Utilities-SM.standing_disarm_bow -> Base Layer.Bow_Utilities-SM.IdlePose");
        }
    }
}
