using SeltaVel.Effects.SoundSystem;
using SeltaVel.Effects;
using SeltaVel.Environments.Oceans.Transparency;
using SeltaVel.Environments.Skies;
using SeltaVel.PlayerProfiles;


namespace SeltaVel.Environments
{
    public interface IEnvInputs
    {
        CamImageEffects CamEffects { get; }

        /// <summary>
        /// The altitude of the camera
        /// </summary>
        float CamAltitude { get; }

        /// <summary>
        /// The effects manager stores a number of emitters that are meant to be stuck in front of the camera
        /// </summary>
        ICamParticles CamParticles { get; }

        /// <summary>
        /// Is the camera currently in a sealed space
        /// </summary>
        bool IsCamInSealedSpace { get; }

        /// <summary>
        /// Gets the transparent region volume
        /// </summary>
        ITransparentRegion TransparentRegion { get; }

        IAudioClip SplashNoise { get; }

        IPreferences Preferences { get; }

        float MeanHeightOfWaterUnderReflectionObjects { get; }
    }
}
