// Part of the game's own code that the module calls: how exactly a water height is asked for.
namespace SeltaVel.Core.Enumerations
{
    public enum QueryType
    {
        /// <summary>
        /// The sea at rest, without the waves.
        /// </summary>
        Average,

        /// <summary>
        /// The water with its waves at that point.
        /// </summary>
        Slow,
    }
}
