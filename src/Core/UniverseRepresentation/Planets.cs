// Part of the game's own code that the module calls: the planet and frame of reference that the game sets up.
using UnityEngine;

namespace SeltaVel.Core.UniverseRepresentation
{
    public static class PlanetList
    {
        /// <summary>
        /// The frame the camera is in, set up by the game.
        /// </summary>
        public static Frame MainFrame { get; set; }
    }

    /// <summary>
    /// A frame of reference on a planet. Its sea level (the plane y = SeaLevel on a flat world)
    /// and the planet's centre are in the frame's coordinates; when the game moves the origin it
    /// moves them with it.
    /// </summary>
    public class Frame
    {
        public PlanetInfo PlanetInfo { get; set; }
        public float SeaLevel { get; set; }
        public Vector3 PlanetCentre { get; set; }
    }

    public class PlanetInfo
    {
        public IPlanetConstants Planet { get; set; }
    }

    public interface IPlanetConstants
    {
        float HorizonDiameter { get; }
        float HorizonHeight { get; }
        bool FlatWorld { get; }
        float PlanetRadius { get; }

        float PlanetSurfaceYAdjust(Vector3 offset);
    }

    public class Planet : IPlanetConstants
    {
        public float HorizonDiameter { get; set; }
        public float HorizonHeight { get; set; }
        public bool FlatWorld { get; set; }

        /// <summary>
        /// On a round world, the radius of the sea.
        /// </summary>
        public float PlanetRadius { get; set; }

        /// <summary>
        /// How far the surface lies below the level of the point over it, at the horizontal offset
        /// given (negative, or 0 on a flat world): a radius of 5000 gives -1000 at 3000 away.
        /// </summary>
        public float PlanetSurfaceYAdjust(Vector3 offset)
        {
            if (this.FlatWorld)
            {
                return 0f;
            }
            float r = this.PlanetRadius;
            return Mathf.Sqrt(Mathf.Max(0f, r * r - offset.x * offset.x - offset.z * offset.z)) - r;
        }
    }

    public class PlanetRadiusData
    {
        public PlanetRadiusData(float radius, bool flatWorld)
        {
            this.Radius = radius;
            this.FlatWorld = flatWorld;
        }

        public float Radius { get; }
        public bool FlatWorld { get; }
    }

    /// <summary>
    /// A place in the frame; only its position is read.
    /// </summary>
    public class PosRot
    {
        public PosRot(Vector3 position)
        {
            this.Position = position;
        }

        public Vector3 Position { get; }

        public static implicit operator Vector3(PosRot posRot)
        {
            return posRot.Position;
        }
    }
}
