// Part of the game's own code that the module calls: number helpers.
using UnityEngine;

namespace SeltaVel.Core.Help
{
    public static class Clamping
    {
        public static float Clamp(float value, float min, float max)
        {
            return Mathf.Clamp(value, min, max);
        }
    }

    public static class Rounding
    {
        /// <summary>
        /// The nearest multiple of the increment: 7.3 to an increment of 2 gives 8.
        /// </summary>
        public static float RIncrement(float value, float increment)
        {
            return Mathf.Round(value / increment) * increment;
        }
    }

    public static class Angles
    {
        /// <summary>
        /// The same angle in degrees from -180 up to 180: 270 gives -90.
        /// </summary>
        public static float FixRot180To180(float angle)
        {
            return Mathf.Repeat(angle + 180f, 360f) - 180f;
        }
    }

    public static class FogCalcs
    {
        /// <summary>
        /// The exponential-squared density whose fog lets 1% of the light through at the distance
        /// where linear fog would end: exp(-(density d)^2) = 0.01, so density = sqrt(ln 100) / d,
        /// about 0.0215 for 100.
        /// </summary>
        public static float FogLinearFarDistanceToExponentialSquaredDensity(float farDistance)
        {
            return Mathf.Sqrt(Mathf.Log(100f)) / farDistance;
        }
    }
}
