/*
 * Integration tests that run the environment's per-frame jobs through GameEnvironment on a scene
 * built by Game.MakeScene. Each test checks what a job leaves in scene objects, render settings,
 * shader globals, audio sources, particle emitters and network streams. The constructor builds the
 * scene and the environment, takes the first two weathers as clear and storm and starts the game,
 * so every test begins from that state. Tests then change preferences, options or weathers and
 * advance time with Frames, where each frame is 0.1 seconds. At pins the time of day, Apply
 * switches the weather at once, and Send hands a value to the network interface as if it had come
 * from the server.
 */
using System.Linq;
using SeltaVel.Core;
using SeltaVel.Core.Help;
using SeltaVel.Core.Networking;
using SeltaVel.Core.Returns.Positions;
using SeltaVel.Core.SeaSurface;
using SeltaVel.Core.Timing;
using SeltaVel.Core.UniverseRepresentation;
using SeltaVel.Environments.Example;
using SeltaVel.Environments.Oceans;
using SeltaVel.Environments.Skies;
using SeltaVel.Environments.Skies.Fogging;
using SeltaVel.PlayerProfiles;
using UnityEngine;
using UnityEngine.Rendering;
using Xunit;

namespace SeltaVel.Environments.Tests
{
    /// <summary>
    /// One test a job, through EnvironmentManager as the example's game joins it.
    /// </summary>
    public class JobTests : TestBase
    {
        private readonly Camera _cam;
        private readonly GameEnvironment _env;
        /// <summary>
        /// Taken by index from the environment's weather list, so the tests depend on its first two
        /// entries.
        /// </summary>
        private readonly Weather _clear;
        private readonly Weather _storm;

        public JobTests()
        {
            _cam = Game.MakeScene();
            _env = new GameEnvironment();
            _clear = _env.Weathers[0];
            _storm = _env.Weathers[1];
            Game.Start();
        }

        /// <summary>
        /// Casts the interface-typed members to the concrete types whose fields the tests read.
        /// </summary>
        private Preferences Prefs => (Preferences)_env.GameInputs.Preferences;
        private Sky Sky => (Sky)_env.Sky;
        private Ocean Ocean => (Ocean)_env.Ocean;
        private WaveSettings Waves => _env.GetCurrentWaveSettings();

        private static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                // Each frame advances game time by a tenth of a second, so ten frames make one
                // second.
                Game.Frame(0.1f);
            }
        }

        /// <summary>
        /// Applies the weather at once and makes it the area's, so the area does not blend it away.
        /// </summary>
        private void Apply(Weather weather)
        {
            _env.Area.Weather = weather;
            _env.ApplyNewWeather(weather, 0f);
        }

        private void At(float hour)
        {
            // Pins the clock and then runs one frame so that the day-phase jobs apply the new
            // hour.
            Prefs.TimeFixed = true;
            Prefs.TheFixedTime = hour;
            Frames(1);
        }

        private static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f)
        {
            // Compares by the length of the difference vector, so the tolerance bounds the total
            // error rather than each component.
            Assert.True((expected - actual).magnitude < tolerance, $"expected {expected}, got {actual}");
        }

        private static Material MaterialOf(string name) => GameObject.Find(name).GetComponent<Renderer>().material;

        private static AudioSource Source(string name) => GameObject.Find(name).GetComponent<AudioSource>();

        private static void Send(int id, float value, double time)
        {
            // Writes a single float into a writing stream, then passes it as a reading stream to
            // Serialise, as a client would receive it.
            var stream = new BitStream(true);
            stream.Serialize(ref value);
            NetworkViewSerialisationInterface.Serialise(id, BitStream.ReadFrom(stream), time);
        }

        [Fact]
        public void DayCycleMovesAtThePlanetsSpeedWrapsPausesAndFixes()
        {
            _env.Cycle.SpeedOfTime = 2f;
            Frames(1);
            // The day starts at 8, and one 0.1-second frame at speed 2 adds 0.2 hours.
            Assert.Equal(8.2f, _env.TimeOfDay, 3);
            _env.TimeOfDay = 23.9f;
            Frames(1);
            // 23.9 + 0.2 = 24.1 wraps past midnight to 0.1.
            Assert.Equal(0.1f, _env.TimeOfDay, 3);
            _env.TimeOfDay = 23.8f;
            Frames(1);
            // 23.8 + 0.2 lands on exactly 24, which is kept and not wrapped to 0.
            Assert.Equal(24f, _env.TimeOfDay, 3);
            _env.TimeOfDay = 0.1f;
            _env.Pause = true;
            Frames(1);
            Assert.Equal(0.1f, _env.TimeOfDay, 3);
            At(15f);
            Assert.Equal(15f, _env.TimeOfDay);
        }

        [Fact]
        public void AreaWeatherIsRecordedThenBlendedInHeldWhileForcedAndNotChosenByClients()
        {
            _storm.LerpTime = 7f;
            Frames(1);
            // On the first frame the area is recorded but no weather is yet current; the second
            // frame brings in the area's clear weather.
            Assert.Same(_env.Area, _env.CurrentArea);
            Assert.Null(_env.CurrentWeather);
            Frames(1);
            Assert.Same(_clear, _env.CurrentWeather);
            _clear.ForceTime = 1f;
            _env.Area.Weather = _storm;
            Frames(1);
            Assert.Same(_clear, _env.CurrentWeather);
            // While ForceTime is positive the current weather is held, and one frame counts it
            // down by 0.1.
            Assert.Equal(0.9f, _clear.ForceTime, 3);
            _clear.ForceTime = 0f;
            Frames(1);
            Assert.Same(_storm, _env.CurrentWeather);
            // The asserted blend duration is the clear weather's LerpTime.
            Assert.Equal(_clear.LerpTime, Ocean.WaterOpacity.Over);
            Net.IsClient = true;
            _env.Area.Weather = _clear;
            Frames(1);
            // Clients do not choose the weather from the area, so storm stays current after the
            // area switches back to clear.
            Assert.Same(_storm, _env.CurrentWeather);
        }

        [Fact]
        public void PlayerFixedWeatherPicksTheNearestBadnessOverTenSeconds()
        {
            Frames(2);
            Prefs.WeatherFixed = true;
            Prefs.TheFixedWeather = 0.8f;
            Frames(1);
            // A fixed badness of 0.8 selects the storm, and the player-chosen weather blends in
            // over ten seconds.
            Assert.Same(_storm, _env.CurrentWeather);
            Assert.Equal(10f, Ocean.WaterOpacity.Over);
        }

        [Fact]
        public void ApplyNewWeatherSetsSkyAndOceanTargetsAndSignalsOnlyAFrequencyChange()
        {
            int changes = 0;
            GameEvents.WaterFrequencyChanged.RegWithEvent(() => changes++);
            _env.ApplyNewWeather(_clear, 5f);
            // The first weather applied shows its values immediately in GetNow, despite the
            // five-second duration.
            Assert.Equal(_clear.CloudCover, Sky.CloudCover.GetNow());
            Assert.Equal(_clear.WaveAmplitude, Ocean.WaveAmplitude.GetNow());
            _env.ApplyNewWeather(_storm, 5f);
            Assert.Equal(_storm.CloudCover, Sky.CloudCover.GetTarget());
            // A later weather only sets targets: the storm's values are targets while GetNow still
            // holds clear's.
            Assert.Equal(_clear.CloudCover, Sky.CloudCover.GetNow());
            Assert.Equal(_storm.WaveChop, Ocean.WaveChop.GetTarget());
            var calm = Weather.Storm();
            _env.ApplyNewWeather(calm, 5f);
            _env.ApplyNewWeather(null, 5f);
            Assert.Same(calm, _env.CurrentWeather);
            // Across the three weathers the frequency event fires once, the null call leaves the
            // current weather as it was, and only the three non-null calls are counted as changes.
            Assert.Equal(1, changes);
            Assert.Equal(3, _env.WeatherChanges);
        }

        [Fact]
        public void DayPhaseSetsTheMultipliersOfSkyAndOcean()
        {
            At(12f);
            // Each phase multiple is read from the day cycle at the pinned hour.
            Assert.Equal(_env.Cycle.GetAmbientLightIntensity(12f), Sky.SunIntensity.PhaseMultiple);
            Assert.Equal(_env.Cycle.GetWaterReflectivity(12f), Ocean.WaterReflectivity.PhaseMultiple);
            float noonShafts = Sky.SunShaftIntensity.GetNow();
            At(0f);
            Assert.Equal(_env.Cycle.GetCloudBrightnessFactor(0f), Sky.PrecipitationLevel.PhaseMultiple);
            Assert.Equal(_env.Cycle.GetAmbientLightIntensity(0f), Sky.SunIntensity.PhaseMultiple);
            Assert.Equal(_env.Cycle.GetWaterReflectivity(0f), Ocean.WaterReflectivity.PhaseMultiple);
            // Sun shafts at midnight are weaker than at noon.
            Assert.True(Sky.SunShaftIntensity.GetNow() < noonShafts);
        }

        [Fact]
        public void SunShinesByDayAndTheMoonByNight()
        {
            var sun = _env.Sky.Sun.GetLight();
            var moon = GameObject.Find("Moon").GetComponent<Light>();
            At(12f);
            Assert.True(sun.enabled);
            Assert.False(moon.enabled);
            // At noon the sun points straight down, and its light intensity follows SunIntensity.
            Assert.True(_env.Sky.Sun.Transform.forward.y < -0.99f);
            Assert.Equal(Sky.SunIntensity.GetNow(), sun.intensity);
            At(0f);
            Assert.False(sun.enabled);
            Assert.True(moon.enabled);
            Assert.True(moon.transform.forward.y < -0.99f);
        }

        [Fact]
        public void CloudsStormLayerAndAtmosphereGetTheirShaderValues()
        {
            Frames(1);
            Apply(_storm);
            At(12f);
            Frames(1);
            Assert.Equal(Sky.CloudCover.GetNow(), MaterialOf("Clouds").GetFloat("_CloudCover"));
            Assert.Equal(Sky.StormCloudCover.GetNow(), MaterialOf("Rain Cloud Layer").GetFloat("_CloudCover"));
            // The storm layer's material is given the camera's height above sea level.
            Assert.Equal(10f, MaterialOf("Rain Cloud Layer").GetFloat("_CameraHeightAboveSeaLevel"), 3);
            Assert.Equal(1f, MaterialOf("Sky").GetVector("_SunDir").y, 3);
            Assert.Equal(6000f, MaterialOf("Sky").GetFloat("_PlanetRadius"));
            Assert.True(GameObject.Find("Rain Cloud Layer").GetComponent<Renderer>().enabled);
            Apply(_clear);
            Frames(1);
            // Switching back to clear hides the storm cloud layer but leaves the normal clouds
            // drawn.
            Assert.False(GameObject.Find("Rain Cloud Layer").GetComponent<Renderer>().enabled);
            Assert.True(GameObject.Find("Clouds").GetComponent<Renderer>().enabled);
        }

        [Fact]
        public void AmbientLightIsTrilightAndTheReflectionProbeIsCustom()
        {
            Options.ReflectionProbeIntensity = 3f;
            Prefs.LightFactor = 0.5f;
            Frames(1);
            // The ambient colour is the sky's AmbientLight scaled by the player's light factor of
            // 0.5.
            Color ambient = Sky.AmbientLight.GetNow() * 0.5f;
            Assert.Equal(AmbientMode.Trilight, RenderSettings.ambientMode);
            Assert.True(ambient == RenderSettings.ambientSkyColor);
            // In trilight mode the equator is grey times the ambient colour and the ground is
            // black.
            Assert.True(Color.grey * ambient == RenderSettings.ambientEquatorColor);
            Assert.True(Color.black * ambient == RenderSettings.ambientGroundColor);
            Assert.Equal(DefaultReflectionMode.Custom, RenderSettings.defaultReflectionMode);
            Assert.Same(R_Sky.CubeMapMorning.Get(), RenderSettings.customReflection);
            // The reflection intensity reads 1, while the reflection probe option is set to 3.
            Assert.Equal(1f, RenderSettings.reflectionIntensity);
        }

        [Fact]
        public void RainSnowAndMistFollowTheirLevelsWeightedByAltitude()
        {
            var particles = new CamParticles(_cam.transform);
            _env.GameInputs.CamParticles = particles;
            _storm.SnowLevel = 100f;
            _storm.MistLevel = 50f;
            Apply(_storm);
            Frames(1);
            // The storm's rain, snow and mist levels become the emitters' rates directly at camera
            // height zero.
            Assert.Equal(800f, particles.RainEmitter.emission.rateOverTime.constant);
            Assert.Equal(100f, particles.SnowEmitter.emission.rateOverTime.constant);
            Assert.Equal(50f, particles.MistEmitter.emission.rateOverTime.constant);
            Assert.Equal(ParticleSystemSimulationSpace.World, particles.RainEmitter.main.simulationSpace);
            Assert.Equal(ParticleSystemSimulationSpace.World, particles.SnowEmitter.main.simulationSpace);
            _cam.transform.position = new Vector3(0f, 60f, 0f);
            Frames(1);
            // With the camera raised to 60, the rain rate drops by half to 400.
            Assert.Equal(400f, particles.RainEmitter.emission.rateOverTime.constant, 2);
            _cam.transform.position = Vector3.zero;
            Frames(1);
            Assert.Equal(25f, particles.MistEmitter.emission.rateOverTime.constant, 2);
        }

        [Fact]
        public void WeatherSoundsLoopAtTheirLevelsAboveTheCamera()
        {
            Apply(_storm);
            Frames(1);
            foreach (var name in new[] { "Rain SoundFX", "Storm SFX", "Ambient SFX" })
            {
                Assert.True(Source(name).isPlaying && Source(name).loop);
                // Each weather sound loops at the camera's position raised by 15 units.
                Near(new Vector3(0f, 15f, 0f), Source(name).transform.position);
            }
            Assert.Equal(0.8f, Source("Rain SoundFX").volume);
            Assert.Equal(0.9f, Source("Storm SFX").volume);
            Assert.Equal(0.7f, Source("Ambient SFX").volume);
        }

        [Fact]
        public void LightningFlashesAtAltitudeWithThunderFromThere()
        {
            // A very high lightning frequency makes a strike happen on the first frame.
            _storm.LightningFrequency = 1000f;
            Apply(_storm);
            Frames(1);
            var flash = GameObject.Find("Lightning").transform;
            // The flash sits 1000 units up, its render material is visible, and the thunder plays
            // from the flash's position with its pitch between 0.3 and 1.8.
            Assert.Equal(1000f, flash.position.y, 2);
            Assert.True(flash.Find("Render").GetComponent<Renderer>().material.GetColor("_Color").a > 0f);
            var thunder = Source("Thunder SoundFX");
            Assert.True(thunder.isPlaying);
            Assert.InRange(thunder.pitch, 0.3f, 1.8f);
            Near(flash.position, thunder.transform.position);
        }

        [Fact]
        public void HorizonLiesUnderTheSeaOnFlatAndRoundWorlds()
        {
            var horizon = GameObject.Find("Horizon").transform;
            Frames(1);
            // On a flat world the horizon sits 25 units below the sea with a fixed scale of 10000
            // by 10000 by 100.
            Near(new Vector3(0f, -25f, 0f), horizon.position);
            Near(new Vector3(10000f, 10000f, 100f), horizon.localScale);
            var planet = (Planet)PlanetList.MainFrame.PlanetInfo.Planet;
            planet.FlatWorld = false;
            PlanetList.MainFrame.PlanetCentre = new Vector3(0f, -6000f, 0f);
            Options.ForceCpuOcean = true;
            Frames(1);
            Assert.Equal(4600f, horizon.localScale.x);
            // On a round world the horizon is 4600 wide, and its altitude matches the surface drop
            // at half that width, 2300, minus the same 25.
            Assert.Equal(planet.PlanetSurfaceYAdjust(new Vector3(0f, 0f, 2300f)) - 25f, UniMath.MainFrame.GetAltitude(horizon.position), 1);
            Assert.True(horizon.forward.y > 0.999f);
        }

        [Fact]
        public void FogSwitchesAboveWaterUnderwaterAndSealedAndWaitsForACamera()
        {
            var particles = new CamParticles(_cam.transform);
            _env.GameInputs.CamParticles = particles;
            Prefs.RequiredAboveWaterNearClipPlane = 0.5f;
            Frames(1);
            // Above water, the linear far distance of 500 + 4 · 10 is converted to an
            // exponential-squared density and scaled by the sky's fog density.
            float density = FogCalcs.FogLinearFarDistanceToExponentialSquaredDensity(500f + 4f * 10f) * Sky.FogDensity.GetNow();
            Assert.Equal(density, RenderSettings.fogDensity, 6);
            Assert.Equal(CameraClearFlags.Skybox, _cam.clearFlags);
            Assert.Equal(Prefs.RequiredAboveWaterFarClipPlane, _cam.farClipPlane);
            Assert.Equal(0.5f, _cam.nearClipPlane);
            _cam.transform.position = new Vector3(0f, -5f, 0f);
            Frames(1);
            Fog fog = Sky.SkyFog;
            // Below the surface, the underwater colour and density apply, bubbles emit at 1000,
            // and a splash plays using the SplashNoise clip.
            Assert.True(fog._fogColorUnderwater == RenderSettings.fogColor);
            Assert.Equal(fog._belowWaterFogDensity, RenderSettings.fogDensity);
            Assert.Equal(1000f, particles.Bubbles.emission.rateOverTime.constant);
            var splash = GameObject.Find("Sound").GetComponent<AudioSource>();
            Assert.True(splash.isPlaying);
            Assert.Same(_env.GameInputs.SplashNoise.Clip, splash.clip);
            // The first splash is renamed so that a second one made on the next frame could be
            // found as "Sound".
            splash.gameObject.name = "First splash";
            Prefs.ClarityFactor = 2f;
            Frames(1);
            // Staying underwater makes no new splash.
            Assert.Null(GameObject.Find("Sound"));
            _env.GameInputs.IsCamInSealedSpace = true;
            Prefs.ClarityFactor = 2f;
            Frames(1);
            // In a sealed space the sealed density is divided by the clarity factor of 2, and
            // bubbles stop.
            Assert.Equal(fog._belowWaterSealedFogDensity / 2f, RenderSettings.fogDensity);
            Assert.Equal(0f, particles.Bubbles.emission.rateOverTime.constant);
            Object.Destroy(_cam.gameObject);
            var noCamFog = new Fog();
            noCamFog.RunUpdate(Color.white, 1f, Waves, _env.GameInputs);
            // A fog update with the camera destroyed leaves the last density in place.
            Assert.Equal(fog._belowWaterSealedFogDensity / 2f, RenderSettings.fogDensity);
        }

        [Fact]
        public void SeagullFlockGrowsAndShrinksOneAtATimeAndFlies()
        {
            var flock = GameObject.Find("Seagull Flock").transform;
            // The flock holder starts 100 units above the origin.
            Near(new Vector3(0f, 100f, 0f), flock.position);
            var aim = new GameObject("Aim").transform;
            aim.position = new Vector3(0f, 200f, 0f);
            Prefs.SeagullAimpoints.Add(new PositionReturnTransform(aim));
            Prefs.SeagullCount = 2;
            Frames(1);
            // Raising the count to 2 adds only one gull per frame.
            Assert.Single(flock.Cast<Transform>());
            Frames(1);
            var gull = flock.Cast<Transform>().First();
            Vector3 start = gull.position;
            Frames(10);
            Assert.Equal(2, flock.Cast<Transform>().Count());
            // After ten more frames both gulls exist and the first has flown at least 0.01 away.
            Assert.True((gull.position - start).magnitude > 0.01f);
            Prefs.SeagullCount = 0;
            Frames(1);
            // Dropping the count to 0 removes one gull on this frame, and the first gull added is
            // the one taken away.
            Assert.NotSame(gull, flock.Cast<Transform>().Single());
        }

        [Fact]
        public void GpuOceanSendsWaveGlobalsAndKeywordsAndDrawsItsMeshes()
        {
            Apply(_clear);
            Frames(1);
            // _WaveData packs amplitude, frequency, speed and chop, in that order, from the live
            // wave settings.
            Assert.Equal(new Vector4(Waves.Amplitude, Waves.Frequency, Waves.Speed, Waves.Chop), Shader.GetGlobalVector("_WaveData"));
            Assert.Equal(_clear.WaveAmplitude, Waves.Amplitude);
            Assert.Equal(Waves.Time, Shader.GetGlobalFloat("_InTime"));
            Assert.True(Shader.IsKeywordEnabled("HYDRO_SSR") && Shader.IsKeywordEnabled("HYDRO_SHOREFX"));
            Options.RenderShoreFx = false;
            Frames(1);
            Assert.False(Shader.IsKeywordEnabled("HYDRO_SHOREFX"));
            // Turning off shore effects drops its keyword, and planar reflection stays off unless
            // chosen.
            Assert.False(Shader.IsKeywordEnabled("HYDRO_PLANAR_REFELCT"));
            // The GPU water is drawn for the main camera on layer 4, together with the brim mesh.
            Assert.Contains(Graphics.Draws, d => d.Material == R_Ocean.HydroformMat.Get() && d.Camera == _cam && d.Layer == 4);
            Assert.Contains(Graphics.Draws, d => d.Material == R_Ocean.BrimMat.Get());
            Ocean.Hydrofoam.waveConstruction.patchSize = 256;
            Options.GpuWaterVertexDensity = 1f;
            Frames(1);
            // Even with a 256 patch at full vertex density, every mesh stays within the 16-bit
            // index limit of 65535 vertices.
            Assert.All(Graphics.Draws, d => Assert.True(d.Mesh.vertexCount <= 65535));
        }

        [Fact]
        public void WaveFrequencyChangesAtTheMidTimeOfTheFade()
        {
            _clear.WaveFrequency = 0.6f;
            Apply(_clear);
            Frames(1);
            Assert.Equal(_clear.WaveFrequency, Waves.Frequency);
            Apply(_storm);
            Frames(18);
            // At 1.8 seconds the old frequency is still in use and the amplitude has faded below a
            // fifth of the storm's.
            Assert.Equal(_clear.WaveFrequency, Waves.Frequency);
            Assert.True(Waves.Amplitude < 0.2f * _storm.WaveAmplitude);
            Frames(3);
            // By 2.1 seconds the midpoint has passed and the storm's frequency is in use.
            Assert.Equal(_storm.WaveFrequency, Waves.Frequency);
        }

        [Fact]
        public void PlanarReflectionMirrorsTheCameraAndTheHeightCameraFollowsIt()
        {
            Options.WaterReflectionType = ReflectionType.PLANAR;
            _cam.transform.rotation = Quaternion.Euler(30f, 0f, 0f);
            Camera rendered = null;
            GameEvents.RenderInSecondaryCamera.RegWithEvent(c => rendered = c);
            Frames(1);
            var reflect = _env.Ocean.Hydrofoam.GetReflectCamera();
            Assert.Same(reflect, rendered);
            // The reflection camera is rendered once per frame through the secondary-camera event.
            Assert.Equal(1, reflect.RenderCount);
            Assert.True(Shader.IsKeywordEnabled("HYDRO_PLANAR_REFELCT"));
            // Mirroring a camera at height 10 about a plane at 2.07 gives 2 · 2.07 − 10 = −5.86,
            // and a 30° downward pitch becomes 330°.
            Assert.Equal(2f * 2.07f - 10f, reflect.transform.position.y, 3);
            Assert.Equal(330f, reflect.transform.eulerAngles.x, 2);
            // The reflection skips layer 4, where the water itself is drawn, and GL.invertCulling
            // is back to false once rendering is done.
            Assert.Equal(0, reflect.cullingMask & (1 << 4));
            Assert.False(GL.invertCulling);
            Assert.Equal(new Vector4(-1024f, 100f, -1024f, 0f), Shader.GetGlobalVector("_HeightFieldStartPos"));
            Assert.NotNull(Shader.GetGlobalTexture("_HydroHeightTex"));
        }

        [Fact]
        public void WaveTextureIsBakedOnRender()
        {
            Frames(1);
            var texture = (RenderTexture)Shader.GetGlobalTexture("_OctaveTex");
            Assert.True(texture.IsCreated());
            // The octave texture is created, its size is published as a global, and the temporary
            // camera used for baking is gone afterwards.
            Assert.Equal(_env.Ocean.Hydrofoam.waveConstruction.texSize, Shader.GetGlobalFloat("_TexSize"));
            Assert.Null(GameObject.Find("_TempCam"));
        }

        [Fact]
        public void CpuOceanDrawsWhenForcedAndForASecondCamera()
        {
            var legacy = R_Ocean.LegacyOceanMaterial.Get();
            _clear.CpuOceanWaterColorModifier = new Color(1f, 0f, 0f, 1f);
            Apply(_clear);
            Options.ForceCpuOcean = true;
            Frames(1);
            // Forcing the CPU ocean installs it as the wave-query override and draws only the
            // legacy material.
            Assert.Same(_env.Ocean.CpuOcean, WaveQuery.CpuOceanOverride);
            Assert.Contains(Graphics.Draws, d => d.Material == legacy && d.Camera == _cam);
            Assert.DoesNotContain(Graphics.Draws, d => d.Material == R_Ocean.HydroformMat.Get());
            // The legacy material's colour follows the ocean's CPU water colour.
            Assert.True(Ocean.CpuWaterColor.GetNow() == legacy.GetColor("_Color"));
            Options.ForceCpuOcean = false;
            var second = new GameObject("Second").AddComponent<Camera>();
            Constants.Get.SecondCamData.Main = second;
            Frames(1);
            // With the force off the override is cleared, yet a second camera still gets the
            // legacy ocean while the main camera gets the GPU one.
            Assert.Null(WaveQuery.CpuOceanOverride);
            Assert.Contains(Graphics.Draws, d => d.Material == legacy && d.Camera == second);
            Assert.Contains(Graphics.Draws, d => d.Material == R_Ocean.HydroformMat.Get());
        }

        [Fact]
        public void WeatherCubemapReplacesTheReflectionByDayAndFadesBackAtNight()
        {
            var cube = R_Sky.CubeMapMorning.Get();
            _storm.CubemapReflection = cube;
            At(12f);
            Apply(_storm);
            Frames(1);
            // By day the weather's cubemap replaces both the reflection skybox and the material's
            // _Cube texture.
            Assert.Same(cube, Ocean.Hydrofoam.reflectFX.SkyBox);
            Assert.Same(cube, R_Ocean.HydroformMat.Get().GetTexture("_Cube"));
            At(20f);
            Assert.Same(cube, Ocean.Hydrofoam.reflectFX.SkyBox);
            Frames(10);
            // One second after evening is pinned the cubemap has faded back to none.
            Assert.Null(Ocean.Hydrofoam.reflectFX.SkyBox);
            Frames(15);
            Apply(_storm);
            Frames(15);
            // Reapplying the storm at night does not bring the cubemap back.
            Assert.Null(Ocean.Hydrofoam.reflectFX.SkyBox);
        }

        [Fact]
        public void TransparentRegionRemovesWaterInsideIt()
        {
            var hull = (Hull)_env.GameInputs.TransparentRegion;
            hull.GlobalPosOfTransparentRegion = new Vector3(5f, 0f, 5f);
            hull.GlobalRotationOfTransparentRegion = Quaternion.Euler(0f, 90f, 0f);
            Frames(1);
            // The region's size, position and rotation are published as shader globals; a 90° turn
            // about y maps forward to right.
            Assert.Equal(new Vector4(3f, 1.5f, 6f, 0f), Shader.GetGlobalVector("_Size"));
            Assert.Equal(new Vector4(5f, 0f, 5f, 0f), Shader.GetGlobalVector("_Pos"));
            Near(Vector3.right, Shader.GetGlobalMatrix("_Matrix").MultiplyVector(Vector3.forward));
            Prefs.DisableWaterRemovalEffect = true;
            Frames(1);
            // Disabling water removal moves the region to 1000, 1000, 1000.
            Assert.Equal(new Vector4(1000f, 1000f, 1000f, 0f), Shader.GetGlobalVector("_Pos"));
        }

        [Fact]
        public void WindZoneBlowsWithTheAreasWind()
        {
            Frames(1);
            var zone = GameObject.Find("WIND").GetComponent<WindZone>();
            // The wind zone's strength and unit direction come from the area's wind.
            Assert.Equal(0.2f, zone.windMain, 4);
            Near(new Vector3(0.6f, 0f, 0.8f), zone.transform.forward);
        }

        [Fact]
        public void OriginShiftMovesWaterLevelSkyAndWaves()
        {
            var frame = PlanetList.MainFrame;
            frame.SeaLevel = 3f;
            frame.PlanetCentre = new Vector3(-100f, 0f, 0f);
            _cam.transform.position = new Vector3(20f, 10f, 30f);
            GameEvents.OriginMoved.Raise();
            // An origin move copies the frame's sea level to the water height, and the wave shift
            // is the negated planet centre.
            Assert.Equal(3f, _env.Ocean.Hydrofoam.waveConstruction.WaterHeight);
            Near(new Vector3(100f, 0f, 0f), WaveSettings.Shift);
            var clouds = GameObject.Find("Cloud Handler").transform;
            // The cloud handler follows the camera in x and z and sits 6000 below the origin on
            // the y axis.
            Near(new Vector3(20f, -6000f, 30f), clouds.position);
            Near(Vector3.one * 7000f, clouds.localScale);
            Near(Vector3.one * 7250f, GameObject.Find("Sky Handler").transform.localScale);
            // The storm cloud handler shares the cloud handler's position, while the sky handler
            // gets its own scale.
            Near(clouds.position, GameObject.Find("Storm Cloud Handler").transform.position);
        }

        [Fact]
        public void WaveSettingsAreTheLiveOnesForTheCurrentAreaElseTheAreasOwn()
        {
            Frames(1);
            var other = new Area { Weather = _storm };
            // The live settings are returned for the current area, or for any area when the first
            // argument is true.
            Assert.Same(Waves, _env.GetWaveSettings(false, _env.Area));
            Assert.Same(Waves, _env.GetWaveSettings(true, other));
            // Otherwise settings are built from the area's weather, and a null area gives zero
            // amplitude.
            Assert.Equal(_storm.WaveAmplitude, _env.GetWaveSettings(false, other).amplitude);
            Assert.Equal(0f, _env.GetWaveSettings(false, null).amplitude);
        }

        [Fact]
        public void ServerWritesTimeOfDayAndWaveTimeAndClientsInterpolateThem()
        {
            _env.TimeOfDay = 10f;
            Waves.Time = 3f;
            var written = new BitStream(true);
            // The server writes the time of day for id 1 and the wave time for id 2, in the order
            // the ids are serialised.
            NetworkViewSerialisationInterface.Serialise(1, written, 0);
            NetworkViewSerialisationInterface.Serialise(2, written, 0);
            var read = BitStream.ReadFrom(written);
            float timeOfDay = 0f, waveTime = -1f;
            read.Serialize(ref timeOfDay);
            read.Serialize(ref waveTime);
            Assert.Equal(10f, timeOfDay);
            Assert.Equal(Waves.Time, waveTime);
            Net.IsClient = true;
            _env.Pause = true;
            Send(1, 10f, 1.0);
            Send(1, 12f, 2.0);
            Send(2, 10f, 1.0);
            Send(2, 20f, 2.0);
            Network.time = 1.7;
            float local = Waves.Time;
            Frames(1);
            // At network time 1.7 the day samples 10 at 1.0 and 12 at 2.0 interpolate to 10 + 0.7
            // · 2 = 11.4, even while paused.
            Assert.Equal(11.4f, _env.TimeOfDay, 3);
            // The wave time moves 80% of the way from its local value toward 15.
            Assert.Equal(Mathf.Lerp(local, 15f, 0.8f), Waves.Time, 3);
        }

        [Fact]
        public void RestartResetsTheDayAndTearDownStopsTheManager()
        {
            Frames(2);
            _env.TimeOfDay = 15f;
            GameEvents.StartEvent.Raise();
            // The start event resets the day to 8 and clears the weather, the area and the
            // frequency toggler.
            Assert.Equal(8f, _env.TimeOfDay);
            Assert.Null(_env.CurrentWeather);
            Assert.Null(_env.CurrentArea);
            Assert.Null(Ocean.FrequencyToggler);
            _env.TearDown();
            _env.TimeOfDay = 15f;
            PlanetList.MainFrame.SeaLevel = 3f;
            GameEvents.StartEvent.Raise();
            GameEvents.OriginMoved.Raise();
            Frames(1);
            // After TearDown, start and origin events and frames leave the time, area and water
            // height unchanged and produce no draws.
            Assert.Equal(15f, _env.TimeOfDay);
            Assert.Null(_env.CurrentArea);
            Assert.Equal(0f, Ocean.Hydrofoam.waveConstruction.WaterHeight);
            Assert.Empty(Graphics.Draws);
        }
    }
}
