// Stands in for the rest of the game's code: how exactly a water height is asked for.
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
