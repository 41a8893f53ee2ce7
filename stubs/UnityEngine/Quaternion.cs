// Engine stand-in: a plain replacement for the engine's Quaternion, with only the members that the
// framework replacement and the start call.
using System;

namespace UnityEngine
{
    /// <summary>
    /// A rotation.
    /// </summary>
    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        /// <summary>
        /// Builds the rotation from its components.
        /// </summary>
        public Quaternion(float rX, float rY, float rZ, float rW)
        {
            x = rX;
            y = rY;
            z = rZ;
            w = rW;
        }

        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        /// <summary>
        /// Rotation by the Euler angles in degrees: around z, then x, then y.
        /// </summary>
        public static Quaternion Euler(float rX, float rY, float rZ)
        {
            return AngleAxis(rY, Vector3.up) * AngleAxis(rX, new Vector3(1f, 0f, 0f)) * AngleAxis(rZ, Vector3.forward);
        }

        /// <summary>
        /// Rotation by an angle in degrees around a unit axis.
        /// </summary>
        private static Quaternion AngleAxis(float rDegrees, Vector3 rAxis)
        {
            double lHalf = rDegrees * Math.PI / 360.0;
            float lSin = (float)Math.Sin(lHalf);
            return new Quaternion(rAxis.x * lSin, rAxis.y * lSin, rAxis.z * lSin, (float)Math.Cos(lHalf));
        }

        /// <summary>
        /// The rotation that undoes a unit rotation.
        /// </summary>
        public static Quaternion Inverse(Quaternion rRotation)
        {
            return new Quaternion(-rRotation.x, -rRotation.y, -rRotation.z, rRotation.w);
        }

        /// <summary>
        /// Rotation rB followed by rotation rA.
        /// </summary>
        public static Quaternion operator *(Quaternion rA, Quaternion rB)
        {
            return new Quaternion(
                rA.w * rB.x + rA.x * rB.w + rA.y * rB.z - rA.z * rB.y,
                rA.w * rB.y - rA.x * rB.z + rA.y * rB.w + rA.z * rB.x,
                rA.w * rB.z + rA.x * rB.y - rA.y * rB.x + rA.z * rB.w,
                rA.w * rB.w - rA.x * rB.x - rA.y * rB.y - rA.z * rB.z);
        }

        /// <summary>
        /// The point rotated by the rotation.
        /// </summary>
        public static Vector3 operator *(Quaternion rRotation, Vector3 rPoint)
        {
            Vector3 lAxis = new Vector3(rRotation.x, rRotation.y, rRotation.z);
            Vector3 lTwice = Vector3.Cross(lAxis, rPoint) * 2f;
            return rPoint + lTwice * rRotation.w + Vector3.Cross(lAxis, lTwice);
        }
    }
}
