using SeltaVel.Core.Returns;
using SeltaVel.Core.SeaSurface;
using SeltaVel.Core.Timing;
using SeltaVel.Core.UniverseRepresentation;
using SeltaVel.Environments.Oceans;
using SeltaVel.Environments.Skies.Fogging;
using SeltaVel.Environments.Skies.Sun;
using SeltaVel.Environments.InternalVariables;
using SeltaVel.Environments.Specifications;
using UnityEngine;

namespace SeltaVel.Environments.Skies
{


    public interface ISky : IEnvironmentModule
    {
        /// <summary>
        /// Affects heightfog, sea wave motion and weather body. Base for clouds
        /// </summary>
        Variable WindStrength { get; }

        /// <summary>
        /// Write-through variable - reads command from the effects manager and sends the values to the sun
        /// </summary>
        Variable FogDensity { get; }

        /// <summary>
        /// Write-through variable - reads command from the effects manager and sends the values to the sun
        /// </summary>
        Variable SunIntensity { get; }

        /// <summary>
        /// Update the sky for this frame
        /// </summary>
        void RunUpdate(ITimeStep dt, float timeOfDay, IWind wind, WaveSettings waveSettings, IEnvInputs inputs);

        /// <summary>
        /// Shifts the clouds so that the object always appears to be over the cloudlayer
        /// </summary>
        void ShiftPlanet(Vector3 framePositionOfPlanetCentre, Vector3 cameraPosition, PlanetRadiusData planetRadius);

        /// <summary>
        /// A directional sun
        /// </summary>
        DirectionalSun Sun { get; }

        /// <summary>
        /// Get the current sun color
        /// </summary>
        Color GetSunColor();

        ColorVariable FogColorAndHorizonAlpha { get; }

        Fog SkyFog { get; }
    }
}
