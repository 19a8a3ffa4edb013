// Part of the game's own code that the module calls: where exact water heights come from.
using SeltaVel.Environments.Oceans.Legacy;

namespace SeltaVel.Core.SeaSurface
{
    public static class WaveQuery
    {
        /// <summary>
        /// While set, the CPU ocean's waves are the ones on screen, and exact queries ask it.
        /// </summary>
        public static CpuOcean CpuOceanOverride { get; set; }
    }
}
