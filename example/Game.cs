/*
 * The caller's part, as a game supplies it: a small EnvironmentManager subclass with its weathers,
 * day cycle, area and inputs, and the scene objects that the module finds by name. Game.Frame
 * plays the host's loop for one frame. Unity and the game are not here; this file stands in for them.
 */
using System.Collections.Generic;
using System.Linq;
using SeltaVel.Core;
using SeltaVel.Core.ImageEffects;
using SeltaVel.Core.Returns;
using SeltaVel.Core.SeaSurface;
using SeltaVel.Core.Timing;
using SeltaVel.Core.UniverseRepresentation;
using SeltaVel.Effects;
using SeltaVel.Effects.SoundSystem;
using SeltaVel.Environments.Oceans.Transparency;
using SeltaVel.Environments.Specifications;
using UnityEngine;

namespace SeltaVel.Environments.Example
{
    /// <summary>
    /// Storm copies Clear and overrides only some fields, so any change to Clear's initializer also
    /// reaches every Storm field that Storm does not set itself.
    /// </summary>
    public class Weather : IEnvironmentWeather
    {
        public string Name { get; set; }
        public float Duration { get; set; }
        public float BadnessMetric { get; set; }
        public float CloudCover { get; set; }
        public float PrecipitationLevel { get; set; }
        public float PrecipitationLevel_StormLayer { get; set; }
        public float StormCloudCover { get; set; }
        public float RainLevel { get; set; }
        public float RainSoundFxLevel { get; set; }
        public float GlowVariance { get; set; }
        public float GlowVariance_StormLayer { get; set; }
        public float ViewDistance { get; set; }
        public float MistLevel { get; set; }
        public float SnowLevel { get; set; }
        public float ScatteringRadius { get; set; }
        public float SunShaftIntensity { get; set; }
        public float LightningFrequency { get; set; }
        public float StormLevel { get; set; }
        public float StormSoundFxLevel { get; set; }
        public float WindSoundFxLevel { get; set; }
        public float AmbientLightIntensity { get; set; }
        public float FogDensity { get; set; }
        public float WaterReflectionModifier { get; set; }
        public float WaterOpacityModifier { get; set; }
        public float WindModifier { get; set; }
        public float WaveAmplitude { get; set; }
        public float WaveFrequency { get; set; }
        public float WaveSmoothness { get; set; }
        public float WaveChop { get; set; }
        public float WaveSpeed { get; set; }
        public float DeepFoamThreshold { get; set; }
        public Color FogColorAndHorizonAlpha { get; set; }
        public Color AmbientLightColor { get; set; }
        public Color SunShaftColor { get; set; }
        public Color WaterColorModifier { get; set; }
        public Color SubsurfaceWaterColorModifier { get; set; }
        public Color CpuOceanWaterColorModifier { get; set; }
        public string CubemapName { get; set; }
        public string SongHashTag { get; set; }
        public Cubemap CubemapReflection { get; set; }
        public float ForceTime { get; set; }
        /// <summary>
        /// A ForceTime of zero or below counts as not forced, and neither preset sets ForceTime.
        /// </summary>
        public bool IsForcedOn => ForceTime > 0f;
        public float LerpTime { get; set; }
        public float ClarityFactor { get; set; }

        public WaveSettings GetWaveSettings(IWind wind)
        {
            return new WaveSettings { amplitude = WaveAmplitude, frequency = WaveFrequency, speed = WaveSpeed, chop = WaveChop, smooth = WaveSmoothness };
        }

        /// <summary>
        /// Each call builds a new object, so a preset changed through Weathers or Area never alters
        /// a later call's result.
        /// </summary>
        public static Weather Clear()
        {
            return new Weather
            {
                Name = "Clear", BadnessMetric = 0f, CloudCover = -1f, PrecipitationLevel = 1f, PrecipitationLevel_StormLayer = 1f,
                StormCloudCover = -3.6f, GlowVariance = 4.3f, GlowVariance_StormLayer = 4.3f, ViewDistance = 3f,
                ScatteringRadius = 45000f, SunShaftIntensity = 1f, WindSoundFxLevel = 0.2f, AmbientLightIntensity = 1f,
                FogDensity = 0.3f, WaterReflectionModifier = 1f, WaterOpacityModifier = 1f, WindModifier = 1f,
                WaveAmplitude = 0.5f, WaveFrequency = 0.7f, WaveSmoothness = 0.5f, WaveChop = 1f, WaveSpeed = 0.4f,
                DeepFoamThreshold = 1000f, FogColorAndHorizonAlpha = new Color(1f, 1f, 1f, 0.75f), AmbientLightColor = Color.white,
                SunShaftColor = Color.white, WaterColorModifier = new Color(0.2f, 0.4f, 0.5f, 1f),
                SubsurfaceWaterColorModifier = new Color(0.1f, 0.5f, 0.4f, 1f), CpuOceanWaterColorModifier = new Color(0.2f, 0.4f, 0.5f, 1f),
                LerpTime = 5f, ClarityFactor = 1f
            };
        }

        /// <summary>
        /// Fields not set here keep Clear's values, for example ViewDistance 3, ScatteringRadius
        /// 45000, the water colours and LerpTime 5.
        /// </summary>
        public static Weather Storm()
        {
            var w = Clear();
            w.Name = "Storm";
            // With Clear at 0, this badness of 1 makes SelectWeatherBasedOnBadnessMetric pick
            // Storm for any metric above 0.5.
            w.BadnessMetric = 1f;
            w.CloudCover = 1f;
            w.StormCloudCover = 1f;
            w.RainLevel = 800f;
            w.RainSoundFxLevel = 0.8f;
            w.LightningFrequency = 5f;
            w.StormLevel = 1f;
            w.StormSoundFxLevel = 0.9f;
            w.WindSoundFxLevel = 0.7f;
            w.AmbientLightIntensity = 0.4f;
            w.FogDensity = 2f;
            w.WindModifier = 3f;
            w.WaveAmplitude = 2.5f;
            w.WaveFrequency = 0.4f;
            w.WaveChop = 1.6f;
            w.WaveSpeed = 0.8f;
            w.FogColorAndHorizonAlpha = new Color(0.5f, 0.5f, 0.55f, 0.9f);
            return w;
        }
    }

    /// <summary>
    /// Every getter takes the time of day in hours and scales between a night value and a noon
    /// value by Daylight. At 9h Daylight is sin(π/4) ≈ 0.71, so ambient intensity is 0.2 + 0.8 ×
    /// 0.71 ≈ 0.77.
    /// </summary>
    public class DayCycle : ICycleManager
    {
        /// <summary>
        /// GetSpeedOfTime returns this value whatever the time, and Program sets it to 0.5 before
        /// starting.
        /// </summary>
        public float SpeedOfTime = 1f;
        public Cubemap DayCubemap;

        // 0 at night, 1 at noon.
        private static float Daylight(float t) => Mathf.Clamp01(Mathf.Sin((t - 6f) / 12f * Mathf.PI));

        /// <summary>
        /// The sine is positive only from 6h to 18h, so from 18h through to 6h every getter here
        /// gives its night value, for example 0.3 cloud brightness.
        /// </summary>
        public float GetCloudBrightnessFactor(float t) => 0.3f + 0.7f * Daylight(t);
        public float GetAmbientLightIntensity(float t) => 0.2f + 0.8f * Daylight(t);
        public Color GetAmbientLightColor(float t) => Color.Lerp(new Color(0.3f, 0.3f, 0.5f, 1f), Color.white, Daylight(t));
        public Color GetHorizonColor(float t) => Color.Lerp(new Color(0.2f, 0.2f, 0.3f, 1f), Color.white, Daylight(t));
        public float GetSpeedOfTime(float t) => SpeedOfTime;
        public Color GetSunShaftColor(float t) => Color.Lerp(new Color(1f, 0.6f, 0.3f, 1f), Color.white, Daylight(t));
        public float GetSunShaftIntensityFactor(float t) => Daylight(t);
        public Color GetWaterColor(float t) => Color.Lerp(new Color(0.2f, 0.2f, 0.3f, 1f), Color.white, Daylight(t));
        public float GetWaterOpacity(float t) => 1f;
        public float GetWaterReflectivity(float t) => 0.5f + 0.5f * Daylight(t);
        public Cubemap GetCubemapReflection(float t) => DayCubemap;
    }

    /// <summary>
    /// Program replaces Weather every frame, so GetWeather and GetWaveSettings always follow the
    /// preset chosen for that frame.
    /// </summary>
    public class Area : IEnvironmentArea
    {
        public IEnvironmentWeather Weather;
        public IWind Wind = new Wind(new Vector3(3f, 0f, 4f));

        public IEnvironmentWeather GetWeather() => Weather;
        /// <summary>
        /// Weather must already be set, which GameEnvironment's constructor does, or this call has
        /// nothing to read settings from.
        /// </summary>
        public WaveSettings GetWaveSettings() => Weather.GetWaveSettings(Wind);
        /// <summary>
        /// The same wind object comes back whether or not the visible wind is asked for.
        /// </summary>
        public IWind GetWind(bool visible) => Wind;
    }

    public class Preferences : IPreferences
    {
        public float SunFactor { get; set; } = 1f;
        public float LightFactor { get; set; } = 1f;
        public float ClarityFactor { get; set; } = 1f;
        public bool DisableWaterRemovalEffect { get; set; }
        public float WaveFactor { get; set; } = 1f;
        public bool TimeFixed { get; set; }
        public float TheFixedTime { get; set; }
        public bool WeatherFixed { get; set; }
        public float TheFixedWeather { get; set; }
        public int SeagullCount { get; set; } = 3;
        public List<IPositionReturn> SeagullAimpoints { get; set; } = new List<IPositionReturn>();
        public float RequiredAboveWaterFarClipPlane { get; set; } = 5000f;
        public float RequiredAboveWaterNearClipPlane { get; set; } = 0.3f;

        /// <summary>
        /// Nothing needs refreshing, since every preference is a plain property that keeps its set
        /// value.
        /// </summary>
        public void Update()
        {
        }
    }

    /// <summary>
    /// The rain emitter sits on the camera's own object, so it moves with the camera, while the
    /// other four emitters are new scene objects of their own.
    /// </summary>
    public class CamParticles : ICamParticles
    {
        public CamParticles(Transform cam)
        {
            ParticleTransform = cam;
            RainEmitter = cam.gameObject.AddComponent<ParticleSystem>();
            MistEmitter = new GameObject("Mist").AddComponent<ParticleSystem>();
            SnowEmitter = new GameObject("Snow").AddComponent<ParticleSystem>();
            SnowDustEmitter = new GameObject("Snow Dust").AddComponent<ParticleSystem>();
            Bubbles = new GameObject("Bubbles").AddComponent<ParticleSystem>();
        }

        public Transform ParticleTransform { get; }
        public ParticleSystem RainEmitter { get; }
        public ParticleSystem MistEmitter { get; }
        public ParticleSystem SnowEmitter { get; }
        public ParticleSystem SnowDustEmitter { get; }
        public ParticleSystem Bubbles { get; }
    }

    public class Splash : IAudioClip
    {
        /// <summary>
        /// 44100 samples in one channel at 44100 Hz make a one-second mono clip, with streaming
        /// off.
        /// </summary>
        public AudioClip Clip { get; } = AudioClip.Create("Splash", 44100, 1, 44100, false);
    }

    /// <summary>
    /// The inside of a boat's hull, where no water is drawn.
    /// </summary>
    public class Hull : ITransparentRegion
    {
        public bool DisableWaterRemoval { get; set; }
        public Vector3 SizeOfTransparentRegion { get; set; } = new Vector3(6f, 3f, 12f);
        /// <summary>
        /// Left at the origin unless the game moves it; the region is a 6 by 3 by 12 box with no
        /// rotation.
        /// </summary>
        public Vector3 GlobalPosOfTransparentRegion { get; set; }
        public Quaternion GlobalRotationOfTransparentRegion { get; set; } = Quaternion.identity;
    }

    public class Inputs : IEnvInputs
    {
        /// <summary>
        /// The sun shafts object is created up front so that the sky has an effect to write its
        /// intensity, colour and sun transform into.
        /// </summary>
        public CamImageEffects CamEffects { get; set; } = new CamImageEffects { IsPlaySplashSound = true, SunShafts = new SunShafts() };
        /// <summary>
        /// Read afresh on every access from Camera.main's position, because Constants.Get.CamData
        /// builds a new CamData each time. With no main camera the position used is zero.
        /// </summary>
        public float CamAltitude => UniMath.MainFrame.GetAltitude(Constants.Get.CamData.Position);
        /// <summary>
        /// Stays null until the caller sets it; Program assigns it before Game.Start, and Print
        /// reads its rain emitter.
        /// </summary>
        public ICamParticles CamParticles { get; set; }
        public bool IsCamInSealedSpace { get; set; }
        public ITransparentRegion TransparentRegion { get; set; } = new Hull();
        public IAudioClip SplashNoise { get; set; } = new Splash();
        public IPreferences Preferences { get; set; } = new Preferences();
        public float MeanHeightOfWaterUnderReflectionObjects { get; set; }
    }

    public class GameEnvironment : EnvironmentManager
    {
        /// <summary>
        /// Order matters: Program picks index 0 for clear and 1 for storm, and at a tie in badness
        /// the earlier entry wins.
        /// </summary>
        public readonly List<Weather> Weathers = new List<Weather> { Weather.Clear(), Weather.Storm() };
        public DayCycle Cycle = new DayCycle();
        public Area Area = new Area();
        public Inputs GameInputs = new Inputs();
        /// <summary>
        /// Counts calls to OnWeatherChange and is never reset.
        /// </summary>
        public int WeatherChanges;

        public GameEnvironment()
        {
            // Gives Area a weather before the first update, so GetWaveSettings has settings to
            // read.
            Area.Weather = Weathers[0];
        }

        public override bool EnableAndManageShift => true;

        public override IEnvInputs Inputs => GameInputs;

        protected override void GatherDataAndChangeFrame()
        {
            // Reads the frame that Game.MakeScene puts in PlanetList.MainFrame, and passes its sea
            // level and centre, the main camera's position, and the planet's radius and flat flag.
            var frame = PlanetList.MainFrame;
            FrameMoved(frame.SeaLevel, frame.PlanetCentre, Constants.Get.CamData.Position,
                new PlanetRadiusData(frame.PlanetInfo.Planet.PlanetRadius, frame.PlanetInfo.Planet.FlatWorld));
        }

        protected override void GatherDataAndUpdateUs(ITimeStep dt)
        {
            // Hands the cycle, the area and the inputs to the base update on each step, so changes
            // made to them between frames take effect on the next step.
            Update(dt, Cycle, Area, GameInputs);
        }

        // The weather whose badness lies nearest the metric.
        protected override IEnvironmentWeather SelectWeatherBasedOnBadnessMetric(float badness)
        {
            // OrderBy is stable, so at badness 0.5 both distances are 0.5 and Clear, listed first,
            // wins; at 0.7 the distances are 0.7 and 0.3, so Storm wins.
            return Weathers.OrderBy(w => Mathf.Abs(w.BadnessMetric - badness)).First();
        }

        protected override void OnWeatherChange()
        {
            WeatherChanges++;
        }

        /// <summary>
        /// This hides the base method rather than overriding it, yet both paths end in
        /// base.TearDown.
        /// </summary>
        public new void TearDown()
        {
            base.TearDown();
        }
    }

    public static class Game
    {
        /// <summary>
        /// Makes the scene the module finds by name and a flat planet frame, as the game sets them up.
        /// </summary>
        public static Camera MakeScene(bool flatWorld = true)
        {
            // The MainCamera tag is what lets Camera.main, and therefore Constants.Get.CamData,
            // find this camera.
            var camObj = new GameObject("Main Camera") { tag = "MainCamera" };
            // With SeaLevel 0 this places the camera 10 units above the sea.
            camObj.transform.position = new Vector3(0f, 10f, 0f);
            var cam = camObj.AddComponent<Camera>();
            foreach (var name in new[] { "Rain SoundFX", "Ambient SFX", "Storm SFX", "Thunder SoundFX" })
            {
                // These objects are made empty, and Program.Volume later reads an AudioSource from
                // three of them by the same names.
                new GameObject(name);
            }
            // For a round world the centre at y = -6000 with radius 6000 puts the top of the
            // sphere at y = 0, matching SeaLevel 0.
            var planet = new Planet { FlatWorld = flatWorld, PlanetRadius = 6000f, HorizonDiameter = 10000f, HorizonHeight = 100f };
            PlanetList.MainFrame = new Frame
            {
                PlanetInfo = new PlanetInfo { Planet = planet },
                SeaLevel = 0f,
                PlanetCentre = flatWorld ? Vector3.zero : new Vector3(0f, -6000f, 0f)
            };
            return cam;
        }

        public static void Start()
        {
            // StartEvent is raised before OriginMoved.
            GameEvents.StartEvent.Raise();
            GameEvents.OriginMoved.Raise();
        }

        /// <summary>
        /// One frame of the host's loop: the engine's frame, then the game's events in order.
        /// </summary>
        public static void Frame(float dt)
        {
            // The engine's frame runs first. The timer then advances by dt before UpdateEvent
            // carries it, and the two later events follow in fixed order.
            StandInHost.Frame(dt);
            GameTimer.Instance.Tick(dt);
            GameEvents.UpdateEvent.Raise(GameTimer.Instance);
            GameEvents.PrePreLateUpdate.Raise();
            GameEvents.OnRenderUpdate.Raise();
        }
    }
}
