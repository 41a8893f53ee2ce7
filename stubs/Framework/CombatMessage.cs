// Framework replacement: a small working stand-in for the motion-controller framework's combat
// message.
using com.ootii.Messages;
using UnityEngine;

namespace com.ootii.Actors.Combat
{
    /// <summary>
    /// Tells of a hit between an attacker and a defender.
    /// </summary>
    public class CombatMessage : IMessage
    {
        public const int MSG_DEFENDER_DAMAGED = 1;
        public const int MSG_DEFENDER_KILLED = 2;

        public int ID { get; set; }

        public bool IsHandled { get; set; }

        public GameObject Attacker { get; set; }

        public GameObject Defender { get; set; }

        /// <summary>
        /// Where the hit landed, in world space.
        /// </summary>
        public Vector3 HitPoint { get; set; }
    }
}
