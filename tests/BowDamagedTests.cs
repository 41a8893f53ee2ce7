/*
 * Drives "Bow - Damaged" through the Archer helper. Each case sends combat messages from the
 * enemy, runs frames with the animator set by full path name, and checks the active motion along
 * with the layer's phase and parameter. The archer stands at the origin facing +Z, so the sign of
 * a hit's X decides its side.
 */
using UnityEngine;
using Xunit;

using com.ootii.Actors.Combat;

namespace com.ootii.MotionControllerPacks.Tests
{
    /// <summary>
    /// The hit reaction, "Bow - Damaged".
    /// </summary>
    public class BowDamagedTests
    {
        [Fact]
        public void HitFromTheRight_PlaysTheReactionAndEndsAtIdle()
        {
            Archer lArcher = new Archer();
            // (2, 1, 0) lies to the archer's right, which is expected as parameter 90; the start
            // phase is queued before any frame runs.
            CombatMessage lMessage = lArcher.Send(CombatMessage.MSG_DEFENDER_DAMAGED, 2f, 1f, 0f);

            Assert.True(lMessage.IsHandled);
            Assert.IsType<Bow_Damaged>(lArcher.ActiveMotion);
            Assert.Equal(90, lArcher.ActiveMotion.Parameter);
            Assert.Equal(Bow_Damaged.PHASE_START, lArcher.LayerState.MotionPhase);
            Assert.Equal(90, lArcher.LayerState.MotionParameter);

            lArcher.EntryFrame("standing_react_small_from_front");
            // Once the animator is in the entry transition, the queued start phase is expected to
            // be cleared.
            Assert.Equal(Bow_Damaged.PHASE_UNKNOWN, lArcher.LayerState.MotionPhase);
            lArcher.Frame("standing_react_small_from_front", 0.5f);
            Assert.NotNull(lArcher.ActiveMotion);
            // Idle with no transition and nothing queued ends the reaction.
            lArcher.Frame("standing_idle_01");
            Assert.Null(lArcher.ActiveMotion);
        }

        [Fact]
        public void Hit_IsIgnoredInAnotherStanceForItsOwnHitsAndWhenNull()
        {
            Archer lArcher = new Archer();
            // Stance 5 is not the bow stance, so the hit goes unhandled.
            lArcher.Actor.State.Stance = 5;
            Assert.False(lArcher.Send(CombatMessage.MSG_DEFENDER_DAMAGED, 2f, 1f, 0f).IsHandled);

            lArcher.Actor.State.Stance = 10;
            // Attacker and defender are the same object, and a hit from oneself is expected to be
            // ignored.
            CombatMessage lOwnHit = new CombatMessage { ID = CombatMessage.MSG_DEFENDER_DAMAGED, Attacker = lArcher.Controller.gameObject, Defender = lArcher.Controller.gameObject };
            lArcher.Controller.OnMessageReceived(lOwnHit);
            Assert.False(lOwnHit.IsHandled);

            // A null message must neither throw nor start a motion.
            lArcher.Controller.OnMessageReceived(null);
            Assert.Null(lArcher.ActiveMotion);
            Assert.Equal(0, lArcher.LayerState.MotionPhase);
        }

        [Fact]
        public void SecondHit_QueuesTheStartPhaseAgainWithTheFirstParameter()
        {
            Archer lArcher = new Archer();
            lArcher.Send(CombatMessage.MSG_DEFENDER_DAMAGED, 2f, 1f, 0f);
            lArcher.EntryFrame("standing_react_small_from_front");

            // The second hit comes from the left, yet the requeued phase keeps the first hit's 90
            // rather than -90.
            Assert.True(lArcher.Send(CombatMessage.MSG_DEFENDER_DAMAGED, -2f, 1f, 0f).IsHandled);
            Assert.Equal(Bow_Damaged.PHASE_START, lArcher.LayerState.MotionPhase);
            Assert.Equal(90, lArcher.LayerState.MotionParameter);
        }

        [Fact]
        public void Reaction_SetsTheParameterFromTheStance()
        {
            Archer lArcher = new Archer();
            lArcher.Send(CombatMessage.MSG_DEFENDER_DAMAGED, 2f, 1f, 0f);
            lArcher.Frame("standing_react_small_from_headshot");
            // In stance 10 the reaction sets parameter 1; back in stance 0 it sets 0.
            Assert.Equal(1, lArcher.LayerState.MotionParameter);

            lArcher.Actor.State.Stance = 0;
            lArcher.Frame("standing_react_small_from_headshot");
            Assert.Equal(0, lArcher.LayerState.MotionParameter);
        }

        [Fact]
        public void Reaction_StaysAtIdleDuringATransitionOrWithAQueuedStart()
        {
            Archer lArcher = new Archer();
            lArcher.Send(CombatMessage.MSG_DEFENDER_DAMAGED, 2f, 1f, 0f);
            lArcher.EntryFrame("standing_react_small_from_front");
            lArcher.Animator.Play(Archer.PATH + "standing_idle_01", 0, 0f);
            // Idle is reached here only through a transition still running, so the reaction stays
            // active.
            lArcher.Animator.SetTransition(Archer.PATH + "standing_react_small_from_front -> " + Archer.PATH + "standing_idle_01", 0);
            lArcher.Controller.Update(1f / 60f);
            Assert.NotNull(lArcher.ActiveMotion);

            // A fresh hit queues the start phase again, which keeps the motion alive even in the
            // idle pose.
            lArcher.Send(CombatMessage.MSG_DEFENDER_DAMAGED, 2f, 1f, 0f);
            lArcher.Frame("IdlePose");
            Assert.NotNull(lArcher.ActiveMotion);
        }

        [Fact]
        public void Reaction_EndsWhenNotGroundedOrWhenTheAnimatorLeavesItsStates()
        {
            Archer lArcher = new Archer();
            lArcher.Send(CombatMessage.MSG_DEFENDER_DAMAGED, 2f, 1f, 0f);
            lArcher.Frame("standing_react_small_from_front");
            // Leaving the ground ends the reaction even though the animator is still in its state.
            lArcher.Actor.IsGrounded = false;
            lArcher.Frame("standing_react_small_from_front");
            Assert.Null(lArcher.ActiveMotion);

            lArcher = new Archer();
            lArcher.Send(CombatMessage.MSG_DEFENDER_DAMAGED, 2f, 1f, 0f);
            lArcher.Frame("standing_react_small_from_front");
            // A state outside the reaction's own ends it.
            lArcher.Frame("standing_jump");
            Assert.Null(lArcher.ActiveMotion);
        }

        [Fact]
        public void HitAngle_IsRelativeToTheCharactersPositionAndFacing()
        {
            Archer lArcher = new Archer();
            // Trace: the archer at (10, 0, 5) turned 90° faces +X, and the hit at (10, 1, 7) is 2
            // units along +Z from it, which is on its left, so the expected parameter is -90.
            lArcher.Controller._Transform.position = new Vector3(10f, 0f, 5f);
            lArcher.Controller._Transform.rotation = Quaternion.Euler(0f, 90f, 0f);

            lArcher.Send(CombatMessage.MSG_DEFENDER_DAMAGED, 10f, 1f, 7f);
            Assert.Equal(-90, lArcher.ActiveMotion.Parameter);
        }
    }
}
