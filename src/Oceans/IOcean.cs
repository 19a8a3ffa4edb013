/*
 * Ocean module contract. It adds a per-frame update with time step, time of day, wind and inputs,
 * a late update given the sun light, lerped chop and amplitude values, and two ocean
 * implementations.
 */
using SeltaVel.Core.Timing;
using SeltaVel.Environments.Oceans.Hydrofoam;
using SeltaVel.Environments.Oceans.Legacy;
using SeltaVel.Environments.InternalVariables;
using SeltaVel.Environments.Specifications;
using UnityEngine;

namespace SeltaVel.Environments.Oceans
{
    public interface IOcean : IEnvironmentModule
    {
        /// <summary>
        /// Runs the ocean update
        /// </summary>
        void RunUpdate(ITimeStep dt, float timeOfDay, IWind wind, IEnvInputs inputs);

        /// <summary>
        /// Is run within the controller's LateUpdate
        /// </summary>
        void LateUpdate(Light sun);

        Variable WaveChop { get; }

        Variable WaveAmplitude { get; }

        HydroformComponent Hydrofoam { get; }

        CpuOcean CpuOcean { get; }
    }
}
