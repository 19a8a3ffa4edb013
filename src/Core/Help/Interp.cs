// Part of the game's own code that the module calls: straight-line interpolation through two points.
using UnityEngine;

namespace SeltaVel.Core.Help
{
    public static class Interp
    {
        /// <summary>
        /// The value at x on the line through (x1, y1) and (x2, y2), beyond them too: (20, 100,
        /// 1, 0) gives 0.5 at 60 and -0.5 at 140.
        /// </summary>
        public static float TwoPoints(float x1, float x2, float y1, float y2, float x)
        {
            return y1 + (y2 - y1) * (x - x1) / (x2 - x1);
        }

        public static float TwoPoints(Vector2 point1, Vector2 point2, float x)
        {
            return TwoPoints(point1.x, point2.x, point1.y, point2.y, x);
        }

        /// <summary>
        /// As TwoPoints, held at y1 and y2 outside x1 to x2.
        /// </summary>
        public static float TwoPointsClamped(float x1, float x2, float y1, float y2, float x)
        {
            return Mathf.Lerp(y1, y2, (x - x1) / (x2 - x1));
        }
    }
}
