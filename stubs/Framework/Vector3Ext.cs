// Framework replacement: a small working stand-in for the motion-controller framework's vector
// helpers, with the one that the motions call.
using System;
using UnityEngine;

namespace com.ootii.Geometry
{
    /// <summary>
    /// Vector helpers.
    /// </summary>
    public static class Vector3Ext
    {
        /// <summary>
        /// Signed angle in degrees from rFrom to rTo, both projected on the plane normal to the unit
        /// vector rUp: positive when rTo lies to the right of rFrom seen from above, 0 when either
        /// projection is zero.
        /// </summary>
        public static float HorizontalAngleTo(Vector3 rFrom, Vector3 rTo, Vector3 rUp)
        {
            Vector3 lFrom = rFrom - rUp * Vector3.Dot(rFrom, rUp);
            Vector3 lTo = rTo - rUp * Vector3.Dot(rTo, rUp);
            if (lFrom.magnitude == 0f || lTo.magnitude == 0f) { return 0f; }

            double lSin = Vector3.Dot(Vector3.Cross(lFrom, lTo), rUp);
            return (float)(Math.Atan2(lSin, Vector3.Dot(lFrom, lTo)) * 180.0 / Math.PI);
        }
    }
}
