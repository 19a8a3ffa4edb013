// Part of the game's own code that the module calls: a position that may stop being valid.
using UnityEngine;

namespace SeltaVel.Core.Returns
{
    public interface IPositionReturn
    {
        bool Valid { get; }

        Vector3 Position { get; }
    }
}
