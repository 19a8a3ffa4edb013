// Part of the game's own code that the module calls: the camera's image effects.
using SeltaVel.Core.ImageEffects;

namespace SeltaVel.Effects
{
    public class CamImageEffects
    {
        /// <summary>
        /// Whether going under water plays the splash.
        /// </summary>
        public bool IsPlaySplashSound { get; set; }

        public SunShafts SunShafts { get; set; }
    }
}
