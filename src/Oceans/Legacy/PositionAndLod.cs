/*
 * Immutable pair of a position and an LOD index, both set once in the constructor.
 */
using UnityEngine;

namespace SeltaVel.Environments.Oceans.Legacy
{
    public class PositionAndLod
    {
        public readonly Vector3 Position;
        public readonly int Lod;

        public PositionAndLod(Vector3 position, int lod)
        {
            Position = position;
            Lod = lod;
        }
    }
}
