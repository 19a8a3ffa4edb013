// Part of the game's own code that the module calls: the player's advanced graphics options.
namespace SeltaVel.PlayerProfiles
{
    public enum ReflectionType
    {
        SSR,
        ScreenSpace = SSR,
        PLANAR,
        None,
    }

    public class MAdvGraphics
    {
        /// <summary>
        /// Draws the ocean on the CPU instead of with the GPU wave shader.
        /// </summary>
        public bool ForceCpuOcean { get; set; }

        public bool RenderShoreFx { get; set; } = true;

        public ReflectionType WaterReflectionType { get; set; } = ReflectionType.SSR;

        /// <summary>
        /// Vertices a metre along the GPU ocean's patch: 0.5 gives 600 a side on a 1200 patch.
        /// </summary>
        public float GpuWaterVertexDensity { get; set; } = 0.5f;

        public float ReflectionProbeIntensity { get; set; } = 1f;
    }
}
