/*
 * Full set of values that make up one weather. It holds clouds, precipitation, storm, sound,
 * light, fog, water and wave values, colour modifiers, and the names of a cubemap and a song tag.
 * Almost every value can be set. IsForcedOn is read-only. Wave settings are built from the weather
 * together with a wind passed in by the caller.
 */
using SeltaVel.Core.SeaSurface;
using UnityEngine;

namespace SeltaVel.Environments.Specifications
{
    /// <summary>
    /// Defines what a weather object should contain
    /// </summary>
    public interface IEnvironmentWeather
    {
        string Name { get; }

        // these are environment specific variables that all environment weathers will have to store
        // these specific ones are about the weather, clouds and how they behave
        float Duration { get; set; }

        float BadnessMetric { get; set; }

        float CloudCover { get; set; }

        float PrecipitationLevel { get; set; }

        /// <summary>
        /// The _StormLayer members come in pairs with the plain members of the same name, giving
        /// the storm layer its own precipitation and glow values.
        /// </summary>
        float PrecipitationLevel_StormLayer { get; set; }

        float StormCloudCover { get; set; }

        float RainLevel { get; set; }

        float RainSoundFxLevel { get; set; }

        float GlowVariance { get; set; }

        float GlowVariance_StormLayer { get; set; }

        float ViewDistance { get; set; }

        float MistLevel { get; set; }

        float SnowLevel { get; set; }

        float ScatteringRadius { get; set; }

        float SunShaftIntensity { get; set; }

        float LightningFrequency { get; set; }

        float StormLevel { get; set; }

        float StormSoundFxLevel { get; set; }

        float WindSoundFxLevel { get; set; }

        float AmbientLightIntensity { get; set; }

        float FogDensity { get; set; }

        float WaterReflectionModifier { get; set; }

        float WaterOpacityModifier { get; set; }

        float WindModifier { get; set; }

        float WaveAmplitude { get; set; }

        float WaveFrequency { get; set; }

        float WaveSmoothness { get; set; }

        float WaveChop { get; set; }

        float WaveSpeed { get; set; }

        float DeepFoamThreshold { get; set; }

        Color FogColorAndHorizonAlpha { get; set; }

        Color AmbientLightColor { get; set; }

        Color SunShaftColor { get; set; }

        Color WaterColorModifier { get; set; }

        Color SubsurfaceWaterColorModifier { get; set; }

        Color CpuOceanWaterColorModifier { get; set; }

        string CubemapName { get; set; }

        string SongHashTag { get; set; }

        /// <summary>
        /// Holds the cubemap object itself, next to CubemapName, which stores its name as a string.
        /// </summary>
        Cubemap CubemapReflection { get; set; }

        float ForceTime { get; set; }

        /// <summary>
        /// The only property here with no setter, so it cannot be switched through this interface.
        /// </summary>
        bool IsForcedOn { get;  }

        /// <summary>
        /// Takes a wind, so one weather can produce different wave settings for different winds.
        /// </summary>
        WaveSettings GetWaveSettings(IWind wind);

        float LerpTime { get; set; }

        float ClarityFactor { get; set; }
    }
}
