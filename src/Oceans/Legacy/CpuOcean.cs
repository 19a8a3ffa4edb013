/*
 * The ocean drawn without the GPU wave shader: square tiles around the camera whose vertices are
 * moved on the CPU. Each level of detail is one grid mesh shared by all its tiles, finest at the
 * camera. The waves repeat once a tile, so every tile shows the same surface and tiles meet without
 * seams. The tiles lie at the main frame's sea level. As WaveQuery's override it answers the water
 * height at a point from the same waves.
 */
using System.Collections.Generic;
using SeltaVel.Core;
using SeltaVel.Core.Timing;
using SeltaVel.Core.UniverseRepresentation;
using UnityEngine;

namespace SeltaVel.Environments.Oceans.Legacy
{
    public class CpuOcean
    {
        // Tiles are 128 m wide, in 11 x 11 around the camera. Lod 0 has 32 cells a side and each
        // next lod half as many.
        private const float TileSize = 128f;
        private const int Lods = 3;
        private const int FinestCells = 32;
        private const int Rings = 5;

        // Each wave: crests across a tile in x and in z, its height relative to the amplitude, and
        // its phase.
        private static readonly Vector4[] Waves =
        {
            new Vector4(1f, 0f, 1f, 0f), new Vector4(1f, 2f, 0.4f, 1.3f),
            new Vector4(-2f, 3f, 0.2f, 2.1f), new Vector4(4f, -1f, 0.1f, 0.7f),
        };

        private readonly List<MeshLodData> _lods = new List<MeshLodData>();
        private readonly List<PositionAndLod> _tiles = new List<PositionAndLod>();
        private float _time;
        private float _amplitude;
        private float _chop;

        public CpuOcean()
        {
            for (int lod = 0; lod < Lods; lod++)
            {
                int cells = FinestCells >> lod;
                int n = cells + 1;
                var verts = new List<Vector3>();
                var uv = new List<Vector2>();
                var triangles = new List<int>();
                for (int i = 0; i < n; i++)
                {
                    for (int j = 0; j < n; j++)
                    {
                        verts.Add(new Vector3(j, 0f, i) * (TileSize / cells));
                        uv.Add(new Vector2((float)j / cells, (float)i / cells));
                        // Two triangles a cell, wound as in MeshCreator.
                        if (i < cells && j < cells)
                        {
                            int v = i * n + j;
                            triangles.AddRange(new[] { v, v + n, v + 1, v + 1, v + n, v + n + 1 });
                        }
                    }
                }
                var data = new MeshLodData();
                data.Create(verts, uv, verts.Count);
                data.TheMesh.SetTriangles(triangles, 0);
                _lods.Add(data);
            }
        }

        public void Update(ITimeStep dt, float amplitude, float chop)
        {
            _time += dt.DeltaTime;
            _amplitude = amplitude;
            _chop = chop;
            foreach (MeshLodData lod in _lods)
            {
                for (int i = 0; i < lod.Verts.Count; i++)
                {
                    // The uv keeps each vertex's place on the flat grid.
                    lod.Verts[i] = Surface(lod.Uv[i].x * TileSize, lod.Uv[i].y * TileSize, out Vector3 normal, out Vector4 tangent);
                    lod.Normals[i] = normal;
                    lod.Tangents[i] = tangent;
                }
                lod.SetToMesh();
            }
        }

        public void LateUpdate(Camera cam)
        {
            if (cam == null)
            {
                cam = Constants.Get.CamData.Main;
            }
            Vector3 camPosition = cam.transform.position;
            int camX = Mathf.FloorToInt(camPosition.x / TileSize);
            int camZ = Mathf.FloorToInt(camPosition.z / TileSize);
            float seaLevel = PlanetList.MainFrame.SeaLevel;
            _tiles.Clear();
            for (int i = -Rings; i <= Rings; i++)
            {
                for (int j = -Rings; j <= Rings; j++)
                {
                    int ring = Mathf.Max(Mathf.Abs(i), Mathf.Abs(j));
                    _tiles.Add(new PositionAndLod(new Vector3((camX + i) * TileSize, seaLevel, (camZ + j) * TileSize), Mathf.Min(ring, Lods - 1)));
                }
            }
            Material material = R_Ocean.LegacyOceanMaterial.Get();
            foreach (PositionAndLod tile in _tiles)
            {
                Graphics.DrawMesh(_lods[tile.Lod].TheMesh, tile.Position, Quaternion.identity, material, 4, cam, 0, null, false, false, false);
            }
        }

        /// <summary>
        /// The surface slides sideways, so the grid point that ends up over framePoint is found by
        /// a few steps, each moving the guess by what its surface point missed by.
        /// </summary>
        public float GetWaterHeight(Vector3 framePoint)
        {
            float x = framePoint.x;
            float z = framePoint.z;
            Vector3 surface = Vector3.zero;
            for (int i = 0; i < 5; i++)
            {
                surface = Surface(x, z, out _, out _);
                x += framePoint.x - surface.x;
                z += framePoint.z - surface.z;
            }
            return PlanetList.MainFrame.SeaLevel + surface.y;
        }

        /// <summary>
        /// Sums the waves at a grid point: each lifts it by a cos(theta) and, with chop, slides it
        /// toward the wave's crest by chop a sin(theta), as Gerstner waves do. Deep-water waves:
        /// speed from the wavelength.
        /// </summary>
        private Vector3 Surface(float x, float z, out Vector3 normal, out Vector4 tangent)
        {
            var point = new Vector3(x, 0f, z);
            Vector3 alongX = Vector3.right;
            Vector3 alongZ = Vector3.forward;
            foreach (Vector4 wave in Waves)
            {
                Vector3 k = new Vector3(wave.x, 0f, wave.y) * (2f * Mathf.PI / TileSize);
                float a = _amplitude * wave.z;
                Vector3 slide = k.normalized * (_chop * a);
                float theta = k.x * x + k.z * z - Mathf.Sqrt(9.81f * k.magnitude) * _time + wave.w;
                float sin = Mathf.Sin(theta);
                float cos = Mathf.Cos(theta);
                point += new Vector3(-slide.x * sin, a * cos, -slide.z * sin);
                // The surface point moves by this times k.x per metre of grid in x, and k.z in z.
                var change = new Vector3(-slide.x * cos, -a * sin, -slide.z * cos);
                alongX += change * k.x;
                alongZ += change * k.z;
            }
            normal = Vector3.Cross(alongZ, alongX).normalized;
            alongX = alongX.normalized;
            tangent = new Vector4(alongX.x, alongX.y, alongX.z, -1f);
            return point;
        }
    }
}
