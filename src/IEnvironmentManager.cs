using System.Linq;
using SeltaVel.Environments.Oceans;
using SeltaVel.Environments.Skies;
using SeltaVel.Environments.Specifications;
using SeltaVel.Core.SeaSurface;

namespace SeltaVel.Environments
{
    public interface IEnvironmentManager
    {
        /// <summary>
        /// A time of day counter tht runs from 0 to 1. At 0.5 its noon, at 0.25 morning, at .75 evening and 0/1 is midnight
        /// </summary>
        float TimeOfDay { get; set; }

        /// <summary>
        /// Tthe object representing the current weather
        /// </summary>
        IEnvironmentWeather CurrentWeather { get; }

        /// <summary>
        /// A reference to the current sky
        /// </summary>
        ISky Sky { get; }

        /// <summary>
        /// A reference to the current ocean
        /// </summary>
        IOcean Ocean { get; }

        /// <summary>
        /// Change the current weather, lerping it in over time
        /// </summary>
        void ApplyNewWeather(IEnvironmentWeather weather, float lerpTime);

        /// <summary>
        /// Is the environment paused
        /// </summary>
        bool Pause { get; set; }

        /// <summary>
        /// Gets the wave settings for an area
        /// </summary>
        WaveSettings GetWaveSettings(bool visible,IEnvironmentArea area);

        WaveSettings GetCurrentWaveSettings();

        void Client_ChangeWeather(string id);

        IEnvInputs Inputs { get; }
    }
}
