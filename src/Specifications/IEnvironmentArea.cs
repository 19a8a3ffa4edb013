using SeltaVel.Core.SeaSurface;
using UnityEngine;

namespace SeltaVel.Environments.Specifications
{
    /// <summary>
    /// An area if doesn;t take on everything that the environment has to offer
    /// </summary>
    public interface IEnvironmentArea
    {
        IEnvironmentWeather GetWeather();

        WaveSettings GetWaveSettings();

        IWind GetWind(bool visible); 
    }
}
