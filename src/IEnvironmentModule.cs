/*
 * Common contract for environment modules such as the sky and ocean: weather changes, phase
 * updates and restarts.
 */
using SeltaVel.Environments.Specifications;

namespace SeltaVel.Environments
{
    public interface IEnvironmentModule
    {
        void NewWeather(IEnvironmentWeather weather, float timeOfDay, float lerpTime,bool freshStart);

        void UpdateToPhase(ICycleManager phases, float timeOfDay);

        void Restart();
    }
}
