// Stands in for the rest of the game's code: the camera's image effects.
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
