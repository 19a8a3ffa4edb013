// Stands in for the rest of the game's code: the game's layer masks.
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
