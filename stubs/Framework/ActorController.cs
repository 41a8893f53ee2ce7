// Framework replacement: a small working stand-in for the motion-controller framework's actor
// controller. There is no physics: the host says whether the actor is grounded.
using System.Collections.Generic;
using UnityEngine;

namespace com.ootii.Actors
{
    /// <summary>
    /// The actor's current state.
    /// </summary>
    public class ActorState
    {
        public int Stance { get; set; }
    }

    /// <summary>
    /// Holds the actor's state, grounding, pushback and body shapes.
    /// </summary>
    public class ActorController : MonoBehaviour
    {
        public ActorState State { get; } = new ActorState();

        public bool IsGrounded { get; set; }

        /// <summary>
        /// Whether other bodies may push this actor back.
        /// </summary>
        public bool AllowPushback { get; set; }

        /// <summary>
        /// Names of the shapes that the actor's body collides with.
        /// </summary>
        public List<string> BodyShapes { get; } = new List<string>();

        /// <summary>
        /// Removes all of the body's shapes.
        /// </summary>
        public void RemoveBodyShapes()
        {
            BodyShapes.Clear();
        }
    }
}
