/*
 * Contract for a height camera that is driven by water height.
 */
using UnityEngine;

namespace SeltaVel.Environments.Oceans.Hydrofoam.Cams
{
    public interface IHeightCam
    {
        void UpdateHeightCam(float waterHeight, bool enable);
        bool IsOneOfYours(Camera cam);
    }
}
