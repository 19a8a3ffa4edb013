// Part of the game's own code that the module calls: what the game knows of a camera.
using SeltaVel.Core.UniverseRepresentation.Positioning;
using UnityEngine;

namespace SeltaVel.Core
{
    /// <summary>
    /// With no live camera its place is the frame's origin, looking along z, where the game keeps
    /// its camera.
    /// </summary>
    public class CamData
    {
        public CamData(Camera main)
        {
            this.Main = main;
        }

        public Camera Main { get; set; }

        public bool IsValid => this.Main != null;

        public Vector3 Position => this.IsValid ? this.Main.transform.position : Vector3.zero;

        public Quaternion Rotation => this.IsValid ? this.Main.transform.rotation : Quaternion.identity;

        public CameraTransformer CameraTransformer => new CameraTransformer(this.Rotation);

        public IGlobalPosition GlobalPosition => this.IsValid ? new FramePosition(this.Main.transform) : null;
    }

    public class CameraTransformer
    {
        public CameraTransformer(Quaternion rotation)
        {
            this.Forward = rotation * Vector3.forward;
        }

        public Vector3 Forward { get; }
    }
}
