/*
 * Plays bow hit reactions when the actor receives a combat "defender damaged" message.
 * OnMessageReceived picks out messages that name this actor as defender and turns the hit point
 * into a horizontal angle. It then starts the motion through ActivateMotion, or, if the motion is
 * already running, rewrites the start phase. Activate writes PHASE_START to the animator layer.
 * Update clears that phase once an entry transition appears and sets a stance-based variation
 * parameter. TestUpdate ends the motion when the layer settles back in an idle state or leaves the
 * states listed in IsInMotionState. All state and transition IDs are static and are filled by
 * LoadAnimatorData.
 */
using System;
using UnityEngine;

using com.ootii.Actors.AnimationControllers;
using com.ootii.Actors.Combat;
using com.ootii.Geometry;
using com.ootii.Messages;

namespace com.ootii.MotionControllerPacks
{
    /// <summary>
    /// Support animations for being hit that work with the archery pack.
    /// </summary>
    [MotionDescription("Support animations for being hit that work with the archery pack.")]
    [MotionName("Bow - Damaged")]
    public class Bow_Damaged : Bow_MotionBase
    {
        /// <summary>
        /// Constants that define phase values specific to this motion
        /// </summary>
        public const int PHASE_UNKNOWN = 0;
        /// <summary>
        /// Written as the layer's motion phase on activation and on every repeat hit. TestUpdate
        /// compares against it to tell a queued replay apart from a reaction that has finished.
        /// </summary>
        public const int PHASE_START = 29300;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public Bow_Damaged()
            : base()
        {
            // Both constructors set the same pack, category, priority and empty action alias, so a
            // change here has to be mirrored in the controller-taking constructor below.
            _Pack = ArcheryPackDefinition.PackName;
            _Category = 0;
            _Priority = 30f;
            _ActionAlias = string.Empty;
        }

        /// <summary>
        /// Constructor that sets the controller the motion is for.
        /// </summary>
        /// <param name="rController">Controller the motion is built for</param>
        public Bow_Damaged(MotionController rController)
            : base(rController)
        {
            // Same values as the default constructor. The only difference is that the controller
            // is handed to the base class.
            _Pack = ArcheryPackDefinition.PackName;
            _Category = 0;
            _Priority = 30f;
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
            // These checks only screen out cases. Every path ends in false, so the controller's
            // own activation test never starts this motion; it runs only through the
            // ActivateMotion call in OnMessageReceived.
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
            // The activation frame always passes. The checks below read the animator's current
            // state, which has not yet moved to a reaction, so without this they could end the
            // motion on the frame it starts.
            if (mIsActivatedFrame) { return true; }
            if (!mMotionController.IsGrounded) { return false; }

            // The layer is in an idle state with no transition running. If the phase is no longer
            // PHASE_START, the reaction has played out and the motion ends. If a repeat hit has
            // just set PHASE_START again, the motion is kept alive until the animator leaves idle.
            if (mMotionLayer._AnimatorStateID == STATE_IdlePose || mMotionLayer._AnimatorStateID == STATE_standing_idle_01)
            {
                if (mMotionLayer._AnimatorTransitionID == 0 && mMotionController.State.AnimatorStates[mMotionLayer._AnimatorLayerIndex].MotionPhase != PHASE_START) { return false; }
            }

            // Once the animator is active for this motion, any state or transition outside the
            // IsInMotionState lists ends it. An example is a state entered for another motion.
            if (mIsAnimatorActive && !IsInMotionState) { return false; }

            return true;
        }

        /// <summary>
        /// Tests if the motion can be interrupted and another my start
        /// </summary>
        /// <param name="rMotion">Motion that wants to interrupt (this motion can reject it)</param>
        /// <returns>Boolean if this motion can be interrupted</returns>
        public override bool TestInterruption(MotionControllerMotion rMotion)
        {
            // Any motion may take over at any point, so a hit reaction can be cut short by
            // whatever the controller chooses to run next.
            return true;
        }

        /// <summary>
        /// Method called when the motion is activated
        /// </summary>
        /// <param name="rPrevMotion">Motion that this motion is taking over for</param>
        /// <returns>Boolean if the motion was activated</returns>
        public override bool Activate(MotionControllerMotion rPrevMotion)
        {
            // The phase and the current Parameter are written to this motion's layer before
            // base.Activate runs, so the animator values are already in place when activation
            // completes.
            mMotionController.SetAnimatorMotionPhase(mMotionLayer._AnimatorLayerIndex, PHASE_START, Parameter, true);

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
        }

        /// <summary>
        /// Update is called every frame, if the MonoBehaviour is enabled.
        /// </summary>
        public override void Update(float rDeltaTime, int rUpdateIndex)
        {
            // First, we reset our motion phase. We do this here to make sure the phase reset is seen by all.
            if (mMotionLayer._AnimatorTransitionID == TRANS_EntryState_standing_react_small_from_front ||
                mMotionLayer._AnimatorTransitionID == TRANS_EntryState_standing_react_small_from_headshot ||
                mMotionLayer._AnimatorTransitionID == TRANS_EntryState_standing_death_forward_01 ||
                mMotionLayer._AnimatorTransitionID == TRANS_EntryState_standing_death_backward_01)
            {
                // Seeing one of these entry transitions means the animator has picked up the
                // phase, so it is cleared to PHASE_UNKNOWN with parameter 0. If PHASE_START stayed
                // set, the idle check in TestUpdate would never end the motion after the reaction
                // returns to idle.
                mMotionController.SetAnimatorMotionPhase(mMotionLayer._AnimatorLayerIndex, Bow_Damaged.PHASE_UNKNOWN, 0, true);
            }

            // Keep track of the variation parameter based on the stance
            if (mMotionLayer._AnimatorStateID == Bow_Damaged.STATE_standing_react_small_from_front ||
                mMotionLayer._AnimatorStateID == Bow_Damaged.STATE_standing_react_small_from_headshot)
            {
                // While a reaction state plays, the layer parameter is rewritten every update: 1
                // for stance 10, 0 for any other stance. This replaces whatever parameter the
                // layer held when the reaction began.
                if (mActorController.State.Stance == 10)
                {
                    mMotionController.SetAnimatorMotionParameter(mMotionLayer._AnimatorLayerIndex, 1);
                }
                else
                {
                    mMotionController.SetAnimatorMotionParameter(mMotionLayer._AnimatorLayerIndex, 0);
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
            // Only stance 10 and stance 0 get past this check. A hit in any other stance plays no
            // reaction from this motion and leaves the message unhandled.
            if (rMessage == null) { return; }
            if (mActorController.State.Stance != 10 && mActorController.State.Stance != 0) { return; }

            // Messages that are not CombatMessage instances come out of the cast as null and are
            // ignored.
            CombatMessage lMessage = rMessage as CombatMessage;
            if (lMessage != null)
            {
                // Messages where this actor is the attacker fall into the empty branch and are
                // dropped. Only messages naming it as defender go on to the damage check.
                if (lMessage.Attacker == mMotionController.gameObject) { }
                else if (lMessage.Defender == mMotionController.gameObject)
                {
                    // Only the damaged message is handled here. Other combat message IDs addressed
                    // to this defender pass through untouched and are not marked handled.
                    if (lMessage.ID == CombatMessage.MSG_DEFENDER_DAMAGED)
                    {
                        if (!mIsActive)
                        {
                            // The world hit point is moved into the actor's local space, so its
                            // direction is measured from the actor's own position and facing
                            // rather than from the world axes.
                            Vector3 lHitPoint = mMotionController._Transform.InverseTransformPoint(lMessage.HitPoint);
                            Vector3 lHitVector = (lHitPoint - Vector3.zero).normalized;
                            // The angle is the horizontal angle from local forward to the hit
                            // direction around the up axis. For example, a local hit point of (1,
                            // 1, 0) normalizes to about (0.71, 0.71, 0); flattened, it points
                            // straight right, giving a magnitude of about 90 degrees.
                            float lHitAngle = Vector3Ext.HorizontalAngleTo(Vector3.forward, lHitVector, Vector3.up);

                            // The angle is truncated toward zero when cast to int, so 89.7 becomes
                            // 89 and -89.7 becomes -89, before being passed to ActivateMotion
                            // along with this motion.
                            mMotionController.ActivateMotion(this, (int)lHitAngle);
                        }
                        else
                        {
                            // A hit while the reaction is already running does not reactivate the
                            // motion. It writes PHASE_START with the current Parameter again,
                            // which also keeps TestUpdate from ending the motion while the layer
                            // sits in idle.
                            mMotionController.SetAnimatorMotionPhase(mMotionLayer._AnimatorLayerIndex, Bow_Damaged.PHASE_START, Parameter, false);
                        }

                        // The message is flagged as handled on both paths, including when only the
                        // phase was rewritten for a motion that was already active.
                        lMessage.IsHandled = true;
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
        /// Animator hash IDs shared by every instance, because they are static. Each stays -1 until
        /// LoadAnimatorData assigns it, so until then the state tests below only match an ID of -1.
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
                // The state and transition IDs are read once from the layer. The state list is
                // checked first and then the transition list; a match in either counts as being in
                // this motion.
                int lStateFullPathID = mMotionLayer._AnimatorStateID;
                int lTransitionFullPathID = mMotionLayer._AnimatorTransitionID;

                if (lStateFullPathID == STATE_IdlePose) { return true; }
                else if (lStateFullPathID == STATE_standing_death_forward_01) { return true; }
                else if (lStateFullPathID == STATE_standing_death_backward_01) { return true; }
                else if (lStateFullPathID == STATE_standing_react_small_from_front) { return true; }
                else if (lStateFullPathID == STATE_standing_react_small_from_headshot) { return true; }
                else if (lStateFullPathID == STATE_standing_idle_01) { return true; }
                else if (lStateFullPathID == STATE_standing_disarm_bow) { return true; }
                // Transitions include the AnyState and Entry paths into the reaction and death
                // states, plus the exits to idle, disarm and IdlePose, so a blend still in
                // progress counts as this motion.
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

                // Reaching here means neither the state nor the transition belongs to this motion.
                // TestUpdate then ends the motion as long as the animator is active.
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
            // Tests state IDs only; the overload below adds the transition IDs. IdlePose and
            // standing_idle_01 are listed, so idle states also count as this motion's states.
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
            // Returns true when either the state or the transition ID matches, checking states
            // first in the same order as the single-argument overload.
            if (rStateID == STATE_IdlePose) { return true; }
            else if (rStateID == STATE_standing_death_forward_01) { return true; }
            else if (rStateID == STATE_standing_death_backward_01) { return true; }
            else if (rStateID == STATE_standing_react_small_from_front) { return true; }
            else if (rStateID == STATE_standing_react_small_from_headshot) { return true; }
            else if (rStateID == STATE_standing_idle_01) { return true; }
            else if (rStateID == STATE_standing_disarm_bow) { return true; }

            // A transition match alone is enough, so an ID pair whose state belongs elsewhere
            // still counts when its transition is one registered here.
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

            // False only when neither the state ID nor the transition ID is in either list.
            return false;
        }

        /// <summary>
        /// Registers the animator state and transition names used by this motion and stores their IDs
        /// </summary>
        public override void LoadAnimatorData()
        {
            // Each full path is passed to AddAnimatorName and the returned ID is stored.
            // Transition names read as source -> destination inside Base Layer.Bow_Utilities-SM,
            // so renaming a state or the sub-state machine in the animator means changing the
            // matching string here.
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

            // Until these assignments run, every STATE_ field is still -1. The idle check in
            // TestUpdate and the reaction check in Update cannot match a real animator state
            // before then.
            STATE_IdlePose = mMotionController.AddAnimatorName("Base Layer.Bow_Utilities-SM.IdlePose");
            STATE_standing_death_forward_01 = mMotionController.AddAnimatorName("Base Layer.Bow_Utilities-SM.standing_death_forward_01");
            STATE_standing_death_backward_01 = mMotionController.AddAnimatorName("Base Layer.Bow_Utilities-SM.standing_death_backward_01");
            STATE_standing_react_small_from_front = mMotionController.AddAnimatorName("Base Layer.Bow_Utilities-SM.standing_react_small_from_front");
            // These transition IDs cover the exits from both reaction states, either to
            // standing_idle_01 or to standing_disarm_bow, so IsInMotionState keeps holding while
            // the reaction blends out.
            TRANS_standing_react_small_from_front_standing_idle_01 = mMotionController.AddAnimatorName("Base Layer.Bow_Utilities-SM.standing_react_small_from_front -> Base Layer.Bow_Utilities-SM.standing_idle_01");
            TRANS_standing_react_small_from_front_standing_disarm_bow = mMotionController.AddAnimatorName("Base Layer.Bow_Utilities-SM.standing_react_small_from_front -> Base Layer.Bow_Utilities-SM.standing_disarm_bow");
            STATE_standing_react_small_from_headshot = mMotionController.AddAnimatorName("Base Layer.Bow_Utilities-SM.standing_react_small_from_headshot");
            TRANS_standing_react_small_from_headshot_standing_idle_01 = mMotionController.AddAnimatorName("Base Layer.Bow_Utilities-SM.standing_react_small_from_headshot -> Base Layer.Bow_Utilities-SM.standing_idle_01");
            TRANS_standing_react_small_from_headshot_standing_disarm_bow = mMotionController.AddAnimatorName("Base Layer.Bow_Utilities-SM.standing_react_small_from_headshot -> Base Layer.Bow_Utilities-SM.standing_disarm_bow");
            STATE_standing_idle_01 = mMotionController.AddAnimatorName("Base Layer.Bow_Utilities-SM.standing_idle_01");
            STATE_standing_disarm_bow = mMotionController.AddAnimatorName("Base Layer.Bow_Utilities-SM.standing_disarm_bow");
            // The disarm-to-IdlePose transition ends the exit path. Once the layer sits in
            // IdlePose with no transition and the phase is not PHASE_START, TestUpdate returns
            // false.
            TRANS_standing_disarm_bow_IdlePose = mMotionController.AddAnimatorName("Base Layer.Bow_Utilities-SM.standing_disarm_bow -> Base Layer.Bow_Utilities-SM.IdlePose");
        }
    }
}
