// Engine stand-in: a plain replacement for the engine's Animator. No animator controller runs: the
// host says, by full path name, which state and transition each layer plays, and what root
// movement a frame has.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// What a layer's current state is: its full path hash and normalized time.
    /// </summary>
    public struct AnimatorStateInfo
    {
        public int fullPathHash;
        public float normalizedTime;
    }

    /// <summary>
    /// What a layer's current transition is: its full path hash, 0 for none.
    /// </summary>
    public struct AnimatorTransitionInfo
    {
        public int fullPathHash;
    }

    /// <summary>
    /// Plays states on layers, as the host sets them.
    /// </summary>
    public class Animator : Component
    {
        private readonly Dictionary<int, AnimatorStateInfo> mStates = new Dictionary<int, AnimatorStateInfo>();
        private readonly Dictionary<int, AnimatorTransitionInfo> mTransitions = new Dictionary<int, AnimatorTransitionInfo>();

        /// <summary>
        /// Root movement of each frame, in world space.
        /// </summary>
        public Vector3 deltaPosition { get; set; } = Vector3.zero;

        /// <summary>
        /// Root rotation of each frame.
        /// </summary>
        public Quaternion deltaRotation { get; set; } = Quaternion.identity;

        /// <summary>
        /// Plays the full path state on the layer at the normalized time, with no transition.
        /// </summary>
        public void Play(string rStateName, int rLayer, float rNormalizedTime)
        {
            mStates[rLayer] = new AnimatorStateInfo { fullPathHash = StringToHash(rStateName), normalizedTime = rNormalizedTime };
            mTransitions.Remove(rLayer);
        }

        /// <summary>
        /// Makes the full path transition the layer's current one.
        /// </summary>
        public void SetTransition(string rTransitionName, int rLayer)
        {
            mTransitions[rLayer] = new AnimatorTransitionInfo { fullPathHash = StringToHash(rTransitionName) };
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int rLayer)
        {
            return mStates.GetValueOrDefault(rLayer);
        }

        public AnimatorTransitionInfo GetAnimatorTransitionInfo(int rLayer)
        {
            return mTransitions.GetValueOrDefault(rLayer);
        }

        /// <summary>
        /// A deterministic hash of a name (32-bit FNV-1a).
        /// </summary>
        public static int StringToHash(string rName)
        {
            uint lHash = 2166136261;
            foreach (char lChar in rName)
            {
                lHash = (lHash ^ lChar) * 16777619;
            }

            return (int)lHash;
        }
    }
}
