// Part of the game's own code that the module calls: the game's log, written to the engine's.
using UnityEngine;

namespace SeltaVel.Core.Logger
{
    public enum LogOptions
    {
        None,
    }

    public static class AdvLogger
    {
        public static void LogInfo(string message, LogOptions options = LogOptions.None)
        {
            Debug.Log(message);
        }

        public static void LogWarning(string message)
        {
            Debug.LogWarning(message);
        }
    }
}
