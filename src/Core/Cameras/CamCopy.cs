// Part of the game's own code that the module calls: copying one camera's view onto another.
using UnityEngine;

namespace SeltaVel.Core.Cameras
{
    public static class CamCopy
    {
        /// <summary>
        /// The destination gets the source's place, lens, clearing and layers.
        /// </summary>
        public static void CopyCamData(Camera source, Camera destination)
        {
            destination.transform.position = source.transform.position;
            destination.transform.rotation = source.transform.rotation;
            destination.fieldOfView = source.fieldOfView;
            destination.aspect = source.aspect;
            destination.nearClipPlane = source.nearClipPlane;
            destination.farClipPlane = source.farClipPlane;
            destination.orthographic = source.orthographic;
            destination.orthographicSize = source.orthographicSize;
            destination.clearFlags = source.clearFlags;
            destination.backgroundColor = source.backgroundColor;
            destination.cullingMask = source.cullingMask;
        }
    }
}
