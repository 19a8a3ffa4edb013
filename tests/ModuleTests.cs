/*
 * Checks three environment features against the engine's static state: the reflection and
 * clip-plane maths, the sun and moon driven by time and latitude, and the CPU ocean's drawn
 * patches and height queries. Each test builds its own objects and cameras. The base constructor
 * resets shared state before each test, and Dispose clears the main frame that the ocean test
 * sets, so tests must run one at a time.
 */
using System;
using System.Linq;
using SeltaVel.Core.Timing;
using SeltaVel.Core.UniverseRepresentation;
using SeltaVel.Environments.Oceans.Hydrofoam.Maths;
using SeltaVel.Environments.Oceans.Legacy;
using SeltaVel.Environments.Skies.Sun;
using UnityEngine;
using Xunit;

namespace SeltaVel.Environments.Tests
{
    public class ModuleTests : TestBase, IDisposable
    {
        /// <summary>
        /// Clears the frame after each test so a sea level set here cannot reach the next test's
        /// ocean.
        /// </summary>
        public void Dispose()
        {
            PlanetList.MainFrame = null;
        }

        /// <summary>
        /// Compares the length of the difference, not each component, so small errors on several
        /// axes add up.
        /// </summary>
        private static void Near(Vector3 expected, Vector3 actual)
        {
            Assert.True((expected - actual).magnitude < 1e-3f, $"expected {expected}, got {actual}");
        }

        [Fact]
        public void ReflectionMatrixMirrorsAcrossThePlane()
        {
            Matrix4x4 m = Matrix4x4.zero;
            // The plane y = 2, so (3,5,4), three units above it, reflects to three units below at
            // y = -1.
            ShaderMaths.CalculateReflectionMatrix(ref m, new Vector4(0f, 1f, 0f, -2f));
            Near(new Vector3(3f, -1f, 4f), m.MultiplyPoint(new Vector3(3f, 5f, 4f)));
            float n = Mathf.Sqrt(0.5f);
            // For the plane x + y = 2 the signed distance of (0,0,5) is -2n, and p - 2dN gives
            // (2,2,5).
            ShaderMaths.CalculateReflectionMatrix(ref m, new Vector4(n, n, 0f, -2f * n));
            Near(new Vector3(2f, 2f, 5f), m.MultiplyPoint(new Vector3(0f, 0f, 5f)));

            // The camera-space plane holds the camera-space image of the offset plane's points.
            var cam = new GameObject("cam").AddComponent<Camera>();
            cam.transform.position = new Vector3(1f, 10f, 2f);
            cam.transform.rotation = Quaternion.Euler(30f, 40f, 0f);
            // The point at y 2.5 must lie on the result, so the plane sits half a unit above y 2
            // along the normal, and the camera at y 10 must fall on its positive side.
            Vector4 plane = ShaderMaths.CameraSpacePlane(cam, new Vector3(0f, 2f, 0f), Vector3.up, 1f, 0.5f);
            Vector3 onPlane = cam.worldToCameraMatrix.MultiplyPoint(new Vector3(7f, 2.5f, -3f));
            Assert.Equal(0f, Vector4.Dot(plane, new Vector4(onPlane.x, onPlane.y, onPlane.z, 1f)), 3);
            Vector3 camSpace = cam.worldToCameraMatrix.MultiplyPoint(cam.transform.position);
            Assert.True(Vector4.Dot(plane, new Vector4(camSpace.x, camSpace.y, camSpace.z, 1f)) > 0f);
        }

        [Fact]
        public void SunFollowsTheDayAndTheMoonStandsOpposite()
        {
            var sunObject = new GameObject("Sun");
            sunObject.AddComponent<Light>();
            var moonObject = new GameObject("Moon");
            moonObject.AddComponent<Light>();
            var sun = new DirectionalSun(sunObject.transform);
            var moon = new Moon(moonObject.transform);
            var radius = new PlanetRadiusData(10000f, true);

            // At noon, latitude 40, the sun must be almost straight overhead on the 10000 radius.
            sun.Update(12f, 40f, radius, 0.8f);
            Assert.True(sun.SunPosition.y > 9990f);
            Color noon = sun.GetSunColor();
            Assert.True(noon.r > 0.99f && noon.g > 0.99f && noon.b > 0.99f);
            Assert.Equal(noon, sun.GetLight().color);
            Assert.Equal(0.8f, sun.GetLight().intensity);

            // 6.5 and 17.5 lie equally far from noon, so both must give a low, reddened sun, and
            // latitude 80 must take still more blue.
            foreach (float time in new[] { 6.5f, 17.5f })
            {
                sun.Update(time, 40f, radius, 0.8f);
                Color low = sun.GetSunColor();
                Assert.InRange(sun.SunPosition.y, 1000f, 2000f);
                Assert.True(low.r > low.g && low.g > low.b && low.b < 0.8f);
                sun.Update(time, 80f, radius, 0.8f);
                Assert.True(sun.GetSunColor().b < low.b);
            }
            // The last update was 17.5 at latitude 80, so the evening sun lies on negative x.
            Assert.True(sun.SunPosition.x < 0f);

            sun.Update(0f, 40f, radius, 0.8f);
            Assert.True(sun.SunPosition.y < -9990f);
            sun.Update(8f, 40f, radius, 0.8f);
            // The moon must take the point opposite the sun and face the other way.
            moon.Update(sun.SunPosition, sun.Transform.forward);
            Near(-sun.SunPosition, moonObject.transform.position);
            Near(-sun.Transform.forward, moonObject.transform.forward);
        }

        [Fact]
        public void CpuOceanMovesItsWavesAndAnswersTheirHeight()
        {
            PlanetList.MainFrame = new Frame { SeaLevel = 5f };
            var ocean = new CpuOcean();
            var cam = new GameObject("cam").AddComponent<Camera>();
            cam.transform.position = new Vector3(300f, 20f, -50f);
            // At time zero with no tick the waves are flat, so every vertex has y 0 and every
            // normal points up.
            GameTimer.Instance.Tick(0f);
            ocean.Update(GameTimer.Instance, 0f, 1f);
            ocean.LateUpdate(cam);
            Assert.All(Graphics.Draws, d => Assert.All(d.Mesh.vertices, v => Assert.Equal(0f, v.y)));
            Assert.All(Graphics.Draws, d => Assert.All(d.Mesh.normals, n => Near(Vector3.up, n)));
            Assert.All(Graphics.Draws, d => Assert.Same(cam, d.Camera));
            // The patch whose centre is closest to the camera must carry the most vertices.
            var nearest = Graphics.Draws.OrderBy(d => (d.Matrix.MultiplyPoint(new Vector3(64f, 0f, 64f)) - cam.transform.position).magnitude).First();
            Assert.Equal(Graphics.Draws.Max(d => d.Mesh.vertexCount), nearest.Mesh.vertexCount);

            Mesh mesh = nearest.Mesh;
            ocean.Update(GameTimer.Instance, 1f, 1f);
            Vector3[] one = mesh.vertices;
            ocean.Update(GameTimer.Instance, 2f, 1f);
            // Doubling the second argument from 1 to 2 must double the highest vertex, so heights
            // scale linearly with it.
            Assert.Equal(2f * one.Max(v => v.y), mesh.vertices.Max(v => v.y), 3);
            Assert.Contains(mesh.normals, n => n.y < 0.99f);
            // Advancing game time by half a second must move vertex 40, so the waves travel with
            // the timer.
            GameTimer.Instance.Tick(0.5f);
            ocean.Update(GameTimer.Instance, 1f, 1f);
            Assert.NotEqual(one[40].y, mesh.vertices[40].y, 3);

            // Every 97th vertex is taken to world space, and GetWaterHeight there must match its
            // height to two decimals.
            foreach (Vector3 v in mesh.vertices.Where((v, i) => i % 97 == 0))
            {
                Vector3 world = nearest.Matrix.MultiplyPoint(v);
                Assert.Equal(world.y, ocean.GetWaterHeight(world), 2);
            }
        }
    }
}
