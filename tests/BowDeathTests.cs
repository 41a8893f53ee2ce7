/*
 * Drives "Bow - Death" through the Archer helper. Kill messages pick a death by the hit's side,
 * and frames at set normalized times check the body cleanup, how the death holds against later
 * messages and states, and its root movement.
 */
using UnityEngine;
using Xunit;

using com.ootii.Actors.Combat;

namespace com.ootii.MotionControllerPacks.Tests
{
    /// <summary>
    /// Dying, "Bow - Death".
    /// </summary>
    public class BowDeathTests
    {
        [Fact]
        public void KillFromTheLeft_PlaysTheBackwardDeathAndRemovesTheBody()
        {
            Archer lArcher = new Archer();
            // (-2, 1, 0) lies on the archer's left, so -90 is expected, and pushback is expected
            // to be on as soon as the message is handled.
            CombatMessage lMessage = lArcher.Send(CombatMessage.MSG_DEFENDER_KILLED, -2f, 1f, 0f);

            Assert.True(lMessage.IsHandled);
            Assert.IsType<Bow_Death>(lArcher.ActiveMotion);
            Assert.Equal(-90, lArcher.ActiveMotion.Parameter);
            Assert.Equal(Bow_Death.PHASE_START, lArcher.LayerState.MotionPhase);
            Assert.True(lArcher.Actor.AllowPushback);

            lArcher.EntryFrame("standing_death_backward_01");
            Assert.Equal(Bow_Death.PHASE_UNKNOWN, lArcher.LayerState.MotionPhase);
            // By normalized time 0.7, pushback is off and every body shape is gone.
            lArcher.Frame("standing_death_backward_01", 0.7f);
            Assert.False(lArcher.Actor.AllowPushback);
            Assert.Empty(lArcher.Actor.BodyShapes);
        }

        [Fact]
        public void Death_TakesOverFromTheReactionAndNothingInterruptsOrEndsIt()
        {
            Archer lArcher = new Archer();
            lArcher.Send(CombatMessage.MSG_DEFENDER_DAMAGED, 2f, 1f, 0f);
            lArcher.Send(CombatMessage.MSG_DEFENDER_KILLED, -2f, 1f, 0f);
            Assert.IsType<Bow_Death>(lArcher.ActiveMotion);

            // A damage message neither replaces the death nor changes its queued start phase.
            lArcher.Send(CombatMessage.MSG_DEFENDER_DAMAGED, 2f, 1f, 0f);
            Assert.IsType<Bow_Death>(lArcher.ActiveMotion);
            Assert.Equal(Bow_Death.PHASE_START, lArcher.LayerState.MotionPhase);

            // A second kill is not handled and leaves the first parameter in place.
            Assert.False(lArcher.Send(CombatMessage.MSG_DEFENDER_KILLED, 0f, 1f, 2f).IsHandled);
            Assert.Equal(-90, lArcher.LayerState.MotionParameter);

            lArcher.Frame("standing_jump");
            Assert.IsType<Bow_Death>(lArcher.ActiveMotion);
        }

        [Fact]
        public void Cleanup_WaitsForSixTenthsAndRunsOnce()
        {
            Archer lArcher = new Archer();
            lArcher.Send(CombatMessage.MSG_DEFENDER_KILLED, 0f, 1f, 2f);
            // At 0.5 nothing is cleaned up yet.
            lArcher.Frame("standing_death_forward_01", 0.5f);
            Assert.True(lArcher.Actor.AllowPushback);
            Assert.Single(lArcher.Actor.BodyShapes);

            lArcher.Frame("standing_death_forward_01", 0.7f);
            Assert.Empty(lArcher.Actor.BodyShapes);
            // The values are put back by hand; at 0.8 they stay, showing the cleanup does not run
            // again.
            lArcher.Actor.AllowPushback = true;
            lArcher.Actor.BodyShapes.Add("Body");
            lArcher.Frame("standing_death_forward_01", 0.8f);
            Assert.True(lArcher.Actor.AllowPushback);
            Assert.Single(lArcher.Actor.BodyShapes);
        }

        [Fact]
        public void RootMovement_IsDroppedInTheBackwardDeathOnly()
        {
            Archer lArcher = new Archer();
            lArcher.Send(CombatMessage.MSG_DEFENDER_KILLED, 0f, 1f, 2f);
            // The same forward root movement of 1 is given to both frames: the backward death
            // keeps z at 0, while the forward death moves it to 1.
            lArcher.Animator.deltaPosition = new Vector3(0f, 0f, 1f);

            lArcher.Frame("standing_death_backward_01");
            Assert.Equal(0f, lArcher.Controller._Transform.position.z);
            lArcher.Frame("standing_death_forward_01");
            Assert.Equal(1f, lArcher.Controller._Transform.position.z);
        }
    }
}
