// Part of the game's own code that the module calls: the game's layer masks.
namespace SeltaVel.Core.Unity
{
    public enum LayerMasks
    {
        /// <summary>
        /// Terrain is on layer 5.
        /// </summary>
        Terrain = 1 << 5,
    }
}
