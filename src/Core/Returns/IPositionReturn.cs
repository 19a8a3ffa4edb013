// Stands in for the rest of the game's code: a position that may stop being valid.
using UnityEngine;

namespace SeltaVel.Core.Returns
{
    public interface IPositionReturn
    {
        bool Valid { get; }

        Vector3 Position { get; }
    }
}
