using UnityEngine;

namespace SeltaVel.Environments.Oceans.Hydrofoam.Cams
{
    /// <summary>
    /// Definitions of all shared values for the reflect cam
    /// </summary>
    public interface IReflectCam
    {
        /// <summary>
        /// checks if a camera belongs to the object
        /// </summary>
        bool IsOneOfYours(Camera cam);

        /// <summary>
        /// Updates the reflection cam
        /// </summary>
        /// <param name="meanSeaLevelForReflectionPlane">Height of the reflection plane</param>
        void UpdateReflection(float meanSeaLevelForReflectionPlane, float waterHeight, float amp, bool enable);

        Camera GetCamera();
    }
}
