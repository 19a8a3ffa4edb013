// Part of the game's own code that the module calls: heights and directions on flat and round worlds.
using SeltaVel.Core.Enumerations;
using SeltaVel.Core.SeaSurface;
using SeltaVel.Core.UniverseRepresentation.Positioning;
using UnityEngine;

namespace SeltaVel.Core.UniverseRepresentation
{
    /// <summary>
    /// A flat world's sea is the plane y = SeaLevel; a round world's is the sphere of PlanetRadius
    /// about PlanetCentre. Altitudes are heights above that sea.
    /// </summary>
    public static class UniMath
    {
        /// <summary>
        /// Points in PlanetList.MainFrame.
        /// </summary>
        public static class MainFrame
        {
            /// <summary>
            /// The y of the water over or under the point: Average gives the sea at rest, any
            /// other query adds the waves, or asks the CPU ocean while it stands in for them.
            /// </summary>
            public static float GetWaterHeightAtFramePoint(WaveSettings waveSettings, Vector3 point, QueryType queryType)
            {
                if (queryType != QueryType.Average && WaveQuery.CpuOceanOverride != null)
                {
                    return WaveQuery.CpuOceanOverride.GetWaterHeight(point);
                }

                Frame frame = PlanetList.MainFrame;
                float height = frame.SeaLevel;
                if (!frame.PlanetInfo.Planet.FlatWorld)
                {
                    // The top of the sea's sphere, straight above or below the point.
                    float r = frame.PlanetInfo.Planet.PlanetRadius;
                    Vector3 d = point - frame.PlanetCentre;
                    height = frame.PlanetCentre.y + Mathf.Sqrt(Mathf.Max(0f, r * r - d.x * d.x - d.z * d.z));
                }
                return queryType == QueryType.Average ? height : height + waveSettings.GetWaveHeight(point);
            }

            public static float GetAltitude(Vector3 point)
            {
                return Altitude(PlanetList.MainFrame, point);
            }

            public static Vector3 GravityDirection(Vector3 point)
            {
                return Gravity(PlanetList.MainFrame, point);
            }

            /// <summary>
            /// Moves the point up or down, against gravity, to the altitude given.
            /// </summary>
            public static PosRot MovePointToAltitude(Vector3 point, float altitude)
            {
                return new PosRot(point - Gravity(PlanetList.MainFrame, point) * (altitude - Altitude(PlanetList.MainFrame, point)));
            }
        }

        /// <summary>
        /// Positions in their own frames.
        /// </summary>
        public static class GlobalPosition
        {
            public static Vector3 GravityDirection(IGlobalPosition position)
            {
                return Gravity(position.GetFrame(), position.Position);
            }

            public static float GetAltitude(IGlobalPosition position)
            {
                return Altitude(position.GetFrame(), position.Position);
            }
        }

        private static float Altitude(Frame frame, Vector3 point)
        {
            IPlanetConstants planet = frame.PlanetInfo.Planet;
            return planet.FlatWorld ? point.y - frame.SeaLevel : Vector3.Distance(point, frame.PlanetCentre) - planet.PlanetRadius;
        }

        private static Vector3 Gravity(Frame frame, Vector3 point)
        {
            return frame.PlanetInfo.Planet.FlatWorld ? Vector3.down : (frame.PlanetCentre - point).normalized;
        }
    }
}
