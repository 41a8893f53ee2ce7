// Engine stand-in: a plain replacement for the engine's Vector3, with only the members that the
// motions, the framework replacement and the start call.
using System;

namespace UnityEngine
{
    /// <summary>
    /// A point or direction in 3D space.
    /// </summary>
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        /// <summary>
        /// Builds the vector from its components.
        /// </summary>
        public Vector3(float rX, float rY, float rZ)
        {
            x = rX;
            y = rY;
            z = rZ;
        }

        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }

        public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }

        public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }

        public float magnitude { get { return (float)Math.Sqrt(Dot(this, this)); } }

        /// <summary>
        /// The vector scaled to length 1; a zero vector stays zero.
        /// </summary>
        public Vector3 normalized
        {
            get
            {
                float lMagnitude = magnitude;
                return lMagnitude > 0f ? this * (1f / lMagnitude) : zero;
            }
        }

        public static float Dot(Vector3 rA, Vector3 rB)
        {
            return rA.x * rB.x + rA.y * rB.y + rA.z * rB.z;
        }

        public static Vector3 Cross(Vector3 rA, Vector3 rB)
        {
            return new Vector3(rA.y * rB.z - rA.z * rB.y, rA.z * rB.x - rA.x * rB.z, rA.x * rB.y - rA.y * rB.x);
        }

        public static Vector3 operator +(Vector3 rA, Vector3 rB)
        {
            return new Vector3(rA.x + rB.x, rA.y + rB.y, rA.z + rB.z);
        }

        public static Vector3 operator -(Vector3 rA, Vector3 rB)
        {
            return new Vector3(rA.x - rB.x, rA.y - rB.y, rA.z - rB.z);
        }

        public static Vector3 operator *(Vector3 rA, float rScale)
        {
            return new Vector3(rA.x * rScale, rA.y * rScale, rA.z * rScale);
        }
    }
}
