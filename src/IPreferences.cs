/*
 * Read-only settings the environment reads: multipliers for sun, light, clarity and waves,
 * switches that fix time or weather along with their fixed values, seagull count and aim points,
 * and above-water clip planes. Update is the only member that performs an action.
 */
using SeltaVel.Core.Returns;
using System.Collections.Generic;

namespace SeltaVel.Environments
{
    public interface IPreferences
    {
        float SunFactor { get; }

        float LightFactor { get; }

        float ClarityFactor { get; }

        bool DisableWaterRemovalEffect { get; }

        float WaveFactor { get; }

        bool TimeFixed { get; }

        float TheFixedTime { get; }

        bool WeatherFixed { get; }

        float TheFixedWeather { get; }

        int SeagullCount { get; }

        List<IPositionReturn> SeagullAimpoints { get; }

        float RequiredAboveWaterFarClipPlane { get; }

        float RequiredAboveWaterNearClipPlane { get; }

        /// <summary>
        /// Makes careful checks of the graphics preferences
        /// </summary>
        void Update();
    }
}
