// Part of the game's own code that the module calls: random helpers.
using UnityEngine;

namespace SeltaVel.Core.Help
{
    public static class Vectors
    {
        /// <summary>
        /// Each axis from -range to range.
        /// </summary>
        public static Vector3 RandomVector3(float range)
        {
            return new Vector3(Random.Range(-range, range), Random.Range(-range, range), Random.Range(-range, range));
        }
    }

    public static class Aux
    {
        public static readonly System.Random Rnd = new System.Random();

        public static float NextFloat(this System.Random random, float min, float max)
        {
            return min + (float)random.NextDouble() * (max - min);
        }
    }
}
