// Part of the game's own code that the module calls: game-wide settings and the cameras' data.
using UnityEngine;

namespace SeltaVel.Core
{
    public static class Constants
    {
        public static class Get
        {
            /// <summary>
            /// Set by tests that run the module without making engine objects.
            /// </summary>
            public static bool IsUnitTesting { get; set; }

            /// <summary>
            /// The main camera, read afresh on each call.
            /// </summary>
            public static CamData CamData => new CamData(Camera.main);

            /// <summary>
            /// A second view that the game sets (its Main) while one is shown.
            /// </summary>
            public static CamData SecondCamData { get; } = new CamData(null);
        }
    }
}
