using System;
using SeltaVel.Core.Enumerations;
using SeltaVel.Core.Networking;
using SeltaVel.Core.ResourceAccess;
using SeltaVel.Core.SeaSurface;
using SeltaVel.Core.Timing;
using SeltaVel.Core.UniverseRepresentation;
using SeltaVel.Core.UniverseRepresentation.Positioning;
using SeltaVel.Environments.Oceans.Legacy;
using UnityEngine;
using Xunit;

namespace SeltaVel.Environments.Tests
{
    public class CoreTests : TestBase, IDisposable
    {
        public void Dispose()
        {
            PlanetList.MainFrame = null;
            WaveQuery.CpuOceanOverride = null;
            WaveSettings.Shift = Vector3.zero;
        }

        /// <summary>
        /// Builds a planet of radius 1000 and makes it the main frame, so every UniMath.MainFrame
        /// call in the test reads this sea level and centre.
        /// </summary>
        private static Frame SetFrame(bool flat, float seaLevel, Vector3 centre)
        {
            var planet = new Planet { FlatWorld = flat, PlanetRadius = 1000f };
            PlanetList.MainFrame = new Frame { PlanetInfo = new PlanetInfo { Planet = planet }, SeaLevel = seaLevel, PlanetCentre = centre };
            return PlanetList.MainFrame;
        }

        private static float Water(WaveSettings waves, Vector3 point, QueryType query) => UniMath.MainFrame.GetWaterHeightAtFramePoint(waves, point, query);

        private static void Near(Vector3 expected, Vector3 actual)
        {
            Assert.True((expected - actual).magnitude < 1e-3f, $"expected {expected}, got {actual}");
        }

        [Fact]
        public void NetworkInterpInterpolatesExtrapolatesAndBlends()
        {
            // Delay 0.5 means the expected values below use the state at Network.time minus half a
            // second, and slerp values of 1 make the result follow the server states fully,
            // ignoring the local value of 100.
            var ni = new NetworkInterp { Delay = 0.5f, ServerCopySlerpValue = 1f, ServerCopySlerpValueExtrapolation = 1f };
            var local = new State(new[] { 100f }, 0);
            // With no server states yet, the local state itself comes back.
            Assert.Same(local, ni.CalculateStateNow(local));

            // The states arrive out of order, time 2 before time 1, and the expectations treat
            // them in time order.
            ni.NewState(new State(new[] { 20f }, 2f));
            ni.NewState(new State(new[] { 10f }, 1f));
            Network.time = 2f;
            // At time 2 the lookup time is 1.5, halfway between 10 at time 1 and 20 at time 2, so
            // 15.
            Assert.Equal(15f, ni.CalculateStateNow(local).f[0], 4);
            Network.time = 3.5f;
            // At 3.5 the lookup time is 3, one second past the last state, so the trend of 10 per
            // second extrapolates to 30.
            Assert.Equal(30f, ni.CalculateStateNow(local).f[0], 4);

            ni.ServerCopySlerpValue = 0.5f;
            ni.ServerCopySlerpValueExtrapolation = 0.25f;
            // Blending a quarter of the way from the local 100 toward the extrapolated 30 gives
            // 100 + 0.25 × (30 − 100) = 82.5.
            Assert.Equal(82.5f, ni.CalculateStateNow(local).f[0], 4);
            Network.time = 2f;
            // Back inside the range of states the 0.5 value applies: 100 + 0.5 × (15 − 100) =
            // 57.5.
            Assert.Equal(57.5f, ni.CalculateStateNow(local).f[0], 4);
        }

        [Fact]
        public void UniMathOnAFlatWorld()
        {
            SetFrame(true, 5f, Vector3.zero);
            // On a flat world, altitude is height above sea level, 15 − 5 = 10, and moving a point
            // to altitude 20 puts its y at 25 whatever its start height.
            Assert.Equal(10f, UniMath.MainFrame.GetAltitude(new Vector3(3f, 15f, 4f)), 4);
            Near(Vector3.down, UniMath.MainFrame.GravityDirection(new Vector3(3f, 15f, 4f)));
            Near(new Vector3(3f, 25f, 4f), UniMath.MainFrame.MovePointToAltitude(new Vector3(3f, 100f, 4f), 20f));

            var waves = new WaveSettings { amplitude = 2f, frequency = 0.5f, chop = 1f, direction = 30f };
            float low = float.MaxValue, high = float.MinValue;
            for (float x = 0f; x < 20f; x += 0.5f)
            {
                var point = new Vector3(x, 40f, 2f * x);
                // Average ignores the waves and gives sea level. Slow must stay within the
                // amplitude of 2 around 5, and the 40 samples must come within 1 of both crest and
                // trough.
                Assert.Equal(5f, Water(waves, point, QueryType.Average));
                float exact = Water(waves, point, QueryType.Slow);
                low = Mathf.Min(low, exact);
                high = Mathf.Max(high, exact);
            }
            Assert.InRange(low, 3f, 4f);
            Assert.InRange(high, 6f, 7f);
            var at = new Vector3(1f, 0f, 1f);
            float before = Water(waves, at, QueryType.Slow);
            waves.Time = 1f;
            Assert.NotEqual(before, Water(waves, at, QueryType.Slow), 3);

            var ocean = new CpuOcean();
            GameTimer.Instance.Tick(0.5f);
            ocean.Update(GameTimer.Instance, 1f, 0.5f);
            WaveQuery.CpuOceanOverride = ocean;
            // Once an ocean override is set, Slow reads the override's height while Average still
            // gives sea level.
            Assert.Equal(ocean.GetWaterHeight(at), Water(waves, at, QueryType.Slow));
            Assert.Equal(5f, Water(waves, at, QueryType.Average));
        }

        [Fact]
        public void UniMathOnARoundWorld()
        {
            SetFrame(false, 0f, new Vector3(0f, -1000f, 0f));
            // The centre lies 1000 below the origin and the radius is 1000, so (0, 50, 0) is 1050
            // from the centre, altitude 50, and (600, −200, 0) is 1000 away, on the sea.
            Assert.Equal(50f, UniMath.MainFrame.GetAltitude(new Vector3(0f, 50f, 0f)), 3);
            Assert.Equal(0f, UniMath.MainFrame.GetAltitude(new Vector3(600f, -200f, 0f)), 3);
            Near(Vector3.left, UniMath.MainFrame.GravityDirection(new Vector3(1000f, -1000f, 0f)));
            // (300, −600, 0) is (300, 400) from the centre, length 500; scaled out to 1100 it
            // becomes (660, 880), which is (660, −120).
            Near(new Vector3(660f, -120f, 0f), UniMath.MainFrame.MovePointToAltitude(new Vector3(300f, -600f, 0f), 100f));
            var gull = new GameObject("gull").AddComponent<MainFrameGameObject>();
            gull.GlobalPosition.Position = new Vector3(0f, -1000f, 1100f);
            // The gull sits 1100 from the centre along +z, so its altitude is 100 and gravity
            // points back toward the centre, along −z.
            Assert.Equal(100f, UniMath.GlobalPosition.GetAltitude(gull.GlobalPosition), 3);
            Near(Vector3.back, UniMath.GlobalPosition.GravityDirection(gull.GlobalPosition));

            var waves = new WaveSettings { amplitude = 2f, frequency = 0.5f, direction = 90f, Time = 0.4f };
            var point = new Vector3(600f, 500f, 0f);
            // Average gives the y of the sea sphere at the same x and z: −1000 + √(1000² − 600²) =
            // −200. Slow must differ from it by a nonzero amount no larger than the amplitude.
            Assert.Equal(-200f, Water(waves, point, QueryType.Average), 3);
            float wave = Water(waves, point, QueryType.Slow) + 200f;
            Assert.True(wave != 0f && Mathf.Abs(wave) <= 2f, $"wave {wave}");
        }

        [Fact]
        public void WaveSettingsMarkChangesAndFollowTheFrame()
        {
            var waves = new WaveSettings { amplitude = 1f, frequency = 0.3f };
            // Setting Amplitude to its present value, or changing Time, must not mark the settings
            // as changed; a real change is reported by one UseDirty call and then cleared.
            Assert.False(waves.UseDirty());
            waves.Amplitude = 1f;
            waves.Time = 3f;
            Assert.False(waves.UseDirty());
            waves.Amplitude = 2f;
            Assert.True(waves.UseDirty());
            Assert.False(waves.UseDirty());

            Frame frame = SetFrame(true, 0f, Vector3.zero);
            GameTimer.Instance.Tick(0.5f);
            WaveSettings.ReduceShift(GameTimer.Instance);
            var world = new Vector3(7f, 0f, 3f);
            float before = Water(waves, world, QueryType.Slow);
            // Moving the planet centre by −100 in x must record a shift of +100, and the wave at
            // the world point moved by that shift must match the height before the move.
            frame.PlanetCentre = new Vector3(-100f, 0f, 0f);
            WaveSettings.FrameShifted();
            Near(new Vector3(100f, 0f, 0f), WaveSettings.Shift);
            Assert.Equal(before, Water(waves, world - new Vector3(100f, 0f, 0f), QueryType.Slow), 3);

            GameTimer.Instance.Tick(1f);
            WaveSettings.ReduceShift(GameTimer.Instance);
            // A tick of 1 takes 2 off the shift's length, and a tick of 100 brings the shift to
            // zero.
            Near(new Vector3(98f, 0f, 0f), WaveSettings.Shift);
            GameTimer.Instance.Tick(100f);
            WaveSettings.ReduceShift(GameTimer.Instance);
            Near(Vector3.zero, WaveSettings.Shift);
        }

        [Fact]
        public void GameEventsStopCallingUnregisteredHandlers()
        {
            int starts = 0, moves = 0;
            Action onStart = () => starts++;
            Action onMove = null;
            onMove = () =>
            {
                moves++;
                // The handler removes itself while being raised, and the counts check that it ran
                // only once.
                GameEvents.OriginMoved.UnregWithEvent(onMove);
            };
            GameEvents.StartEvent.RegWithEvent(onStart);
            GameEvents.OriginMoved.RegWithEvent(onMove);
            GameEvents.StartEvent.Raise();
            GameEvents.OriginMoved.Raise();
            GameEvents.StartEvent.UnregWithEvent(onStart);
            GameEvents.StartEvent.Raise();
            GameEvents.OriginMoved.Raise();
            Assert.Equal(1, starts);
            Assert.Equal(1, moves);
        }

        [Fact]
        public void LoadersCacheCopyAndMissAssets()
        {
            var shared = new MaterialLoader("R_Ocean/BrimMat", false);
            var own = new MaterialLoader("R_Ocean/BrimMat", true);
            Material asset = shared.Get();
            Assert.Same(Resources.Load<Material>("R_Ocean/BrimMat"), asset);
            Material copy = own.Get();
            Assert.NotNull(copy);
            Assert.NotSame(asset, copy);
            StandInHost.Reset();
            // After the host reset, the loaders still hand back the objects they cached first: the
            // shared asset and the owned copy.
            Assert.Same(asset, shared.Get());
            Assert.Same(copy, own.Get());

            // A path with no asset gives null from both loaders, including the copying one.
            Assert.Null(new LoaderSimple<Shader>("R_Ocean/Missing").Get());
            Assert.Null(new MaterialLoader("R_Ocean/Missing", true).Get());
        }
    }
}
