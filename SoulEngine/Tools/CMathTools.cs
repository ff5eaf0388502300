using System;
using Microsoft.Xna.Framework;

namespace SoulEngine.Tools
{
    public static class CMathTools
    {
        /// <summary>
        /// The angle of the vector's X and Y in the XY plane, in radians from +X, in [-Pi, Pi].
        /// </summary>
        public static float GetXYAngle(Vector2 a_v2Vector)
        {
            return (float)Math.Atan2(a_v2Vector.Y, a_v2Vector.X);
        }

        public static float GetXYAngle(Vector3 a_v3Vector)
        {
            return GetXYAngle(new Vector2(a_v3Vector.X, a_v3Vector.Y));
        }
    }
}
