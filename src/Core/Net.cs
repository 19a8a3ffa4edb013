// Part of the game's own code that the module calls: this game's role on the network.
namespace SeltaVel.Core
{
    public static class Net
    {
        /// <summary>
        /// Set by the game: true on a client, false on the server or in a game of one.
        /// </summary>
        public static bool IsClient { get; set; }
    }
}
