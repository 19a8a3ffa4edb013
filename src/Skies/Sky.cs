/*
 * Owns one copy of the sky prefab and drives its parts every frame. Create clones the prefab,
 * parents it under the game state and wraps named child transforms in the cloud, storm,
 * atmosphere, sun, moon and horizon helpers. NewWeather sets blend targets and UpdateToPhase sets
 * day-phase multipliers on the shared Variable fields. RunUpdate advances all of them by the frame
 * time and pushes their current values into render settings, particles, camera effects and the
 * helpers. ShiftPlanet moves and scales the cloud, sky and storm handlers and stores the radius
 * that RunUpdate later passes to them.
 */
using SeltaVel.Core;
using SeltaVel.Core.CSharp;
using SeltaVel.Core.Help;
using SeltaVel.Core.ImageEffects;
using SeltaVel.Core.SeaSurface;
using SeltaVel.Core.Timing;
using SeltaVel.Core.UniverseRepresentation;
using SeltaVel.Environments.InternalVariables;
using SeltaVel.Environments.Specifications;
using SeltaVel.Environments.Skies.Clouds;
using SeltaVel.Environments.Skies.Effects;
using SeltaVel.Environments.Skies.Fogging;
using SeltaVel.Environments.Skies.Horizons;
using SeltaVel.Environments.Skies.Sun;
using SeltaVel.PlayerProfiles;
using UnityEngine;
using UnityEngine.Rendering;

namespace SeltaVel.Environments.Skies
{
    public class Sky : ISky, IEnvironmentModule
	{
		public void Restart()
		{
		}

		/// <summary>
		/// Under unit testing Create is skipped, so no prefab copy is made and every scene helper
		/// field stays null.
		/// </summary>
		public Sky()
        {
            if (Constants.Get.IsUnitTesting)
            {
                return;
            }
            Create();
        }

	    public DirectionalSun Sun { get; private set; }
        public Fog SkyFog => _fog;
	    public Variable WindStrength { get; } = new Variable(1f);
	    public Variable WindFxLevel = new Variable(0f);
	    public Variable FogDensity { get; } = new Variable(0.5f);
	    public Variable ScatteringRadius = new Variable(45000f);
	    public Variable PrecipitationLevel = new Variable(1f);
	    public Variable PrecipitationLevel_StormLayer = new Variable(1f);
	    public Variable SunIntensity { get; } = new Variable(0.6f);
	    public Variable CloudCover = new Variable(-2f);
	    public Variable ViewDistance = new Variable(3f);
	    public Variable GlowVariance = new Variable(4.3f);
        public Variable GlowVariance_StormLayer = new Variable(4.3f);
        public Variable SunShaftIntensity = new Variable(1f);
	    public Variable StormCloudCover = new Variable(-3.6f);
	    public Variable SnowLevel = new Variable(0f);
	    public Variable MistLevel = new Variable(0f);
        public Variable LightningFrequency = new Variable(0f);
	    /// <summary>
	    /// The Variable fields are the state that NewWeather, UpdateToPhase and RunUpdate share:
	    /// the first two set targets or multipliers, and RunUpdate reads them back through GetNow
	    /// after advancing them.
	    /// </summary>
	    public Vector3Variable ColorVariance = new Vector3Variable(new Vector3(1.5f, 1.5f, 1.5f));
	    public Vector3Variable CloudSpeedDirection = new Vector3Variable(new Vector3(0.3f, 0.3f, 0.3f));
	    public ColorVariable FogColorAndHorizonAlpha { get; set; } = new ColorVariable(new Color(1f, 1f, 1f, 0.75f));
	    public ColorVariable SunShaftColor = new ColorVariable(Color.white);
	    public ColorVariable AmbientLight = new ColorVariable(Color.white);
	    /// <summary>
	    /// colorVariance2 and rayleighLevel are plain values with no blending; they reach the
	    /// clouds and sun exactly as set.
	    /// </summary>
	    public Vector3 colorVariance2 = new Vector3(0.3f, 0.3f, 0.3f);
	    public float rayleighLevel = 40f;
	    /// <summary>
	    /// Used by RunUpdate until ShiftPlanet replaces it, so the first frames run with a 10000
	    /// radius.
	    /// </summary>
	    private PlanetRadiusData _planetRadius = new PlanetRadiusData(10000f, true);
	    public TwoVariables StormLevelFxLevel = new TwoVariables(0f, 0f);
	    public Variable RainFxLevel = new Variable(0f);
	    public Variable RainLevel = new Variable(0f);

		/// <summary>
		/// Every Find path must exist in the prefab; a missing child leaves a null transform for
		/// the helper that receives it.
		/// </summary>
		private void Create()
		{
			uniSkyClone = R_Sky.UniSky.InstantiateACopy();
			uniSkyClone.name = "UniSky";
			uniSkyClone.gameObject.ParentToThisPlace("GAME STATE");
			_stormClouds = new StormCloudLayer(uniSkyClone.transform.Find("Storm Cloud Handler/Rain Cloud Layer"));
			_atmosphere = new AtmosphereSettings(uniSkyClone.transform.Find("Sky Handler/Sky"));
			_clouds = new CloudScript(uniSkyClone.transform.Find("Cloud Handler/Clouds"));
			Sun = new DirectionalSun(uniSkyClone.transform.Find("Sun Handler/Sun"));
			_moon = new Moon(uniSkyClone.transform.Find("Moon"));
			_soundEffects = new SoundFx();
			_thunderAndLightning = new ThunderAndLightning();
			_fog = new Fog();
			_horizon = new HorizonToSeaLevel(uniSkyClone.transform.Find("Horizon"));
			_flock = uniSkyClone.transform.Find("Seagull Flock").gameObject.EnsureComponent<SeagullFlock>();
		    // The graphics options module is fetched once here; RunUpdate reads its reflection
		    // intensity each frame from this same reference.
		    _options = ProfileManager.Instance.GetModule<MAdvGraphics>();

		}

		public Color GetSunColor()
		{
			return Sun.GetSunColor();
		}

		public void SetRayleighLevel(float level)
		{
			rayleighLevel = level;
		}

		/// <summary>
		/// Order matters near the end: Sun.Update runs before _moon.Update, which reads
		/// Sun.SunPosition, and the fog is updated last using the sun color.
		/// </summary>
		public void RunUpdate(ITimeStep t, float timeOfDay, IWind wind, WaveSettings waveSettings, IEnvInputs inputs)
		{
		    _flock.RunUpdate(inputs.Preferences.SeagullCount, inputs.Preferences.SeagullAimpoints);
		    // Rain and snow emitters are switched to world simulation space every frame, so
		    // particles stay where they were emitted rather than moving with the camera.
		    if (inputs.CamParticles != null)
			{
				ParticleSystem.MainModule rainMain = inputs.CamParticles.RainEmitter.main;
				rainMain.simulationSpace = ParticleSystemSimulationSpace.World;
				ParticleSystem.MainModule snowMain = inputs.CamParticles.SnowEmitter.main;
				snowMain.simulationSpace = ParticleSystemSimulationSpace.World;
			}
		    // All blended values advance by Time.deltaTime here, before any of them is read with
		    // GetNow below.
		    WindStrength.Process(Time.deltaTime);
			WindFxLevel.Process(Time.deltaTime);
			ScatteringRadius.Process(Time.deltaTime);
			PrecipitationLevel.Process(Time.deltaTime);
            PrecipitationLevel_StormLayer.Process(Time.deltaTime);
            CloudCover.Process(Time.deltaTime);
			SunIntensity.Process(Time.deltaTime);
			GlowVariance.Process(Time.deltaTime);
            GlowVariance_StormLayer.Process(Time.deltaTime);
            SunShaftIntensity.Process(Time.deltaTime);
			SunShaftColor.Process(Time.deltaTime);
			FogDensity.Process(Time.deltaTime);
			StormCloudCover.Process(Time.deltaTime);
            LightningFrequency.Process(Time.deltaTime);
            FogColorAndHorizonAlpha.Process(Time.deltaTime);
			ViewDistance.Process(Time.deltaTime);
			RainFxLevel.Process(Time.deltaTime);
			CloudSpeedDirection.Process(Time.deltaTime);
			AmbientLight.Process(Time.deltaTime);
			ColorVariance.Process(Time.deltaTime);
		    float camAltitude = inputs.CamAltitude;
            // f is 1 for camera altitudes from 1 to 20 inclusive; below 1 or above 20,
            // Interp.TwoPoints derives it from the end values given, so mist, snow and rain are
            // weighted by altitude.
            float f = 1f;
		    if (camAltitude < 1f)
		    {
		        f = Interp.TwoPoints(1f, -1f, 1f, 0f, camAltitude);
		    }
		    else if (camAltitude > 20f)
		    {
		        f = Interp.TwoPoints(20f, 100f, 1f, 0f, camAltitude);
		    }
            // Mist, snow and rain levels advance only while their emitter exists, so with no
            // camera particles they hold their last value.
            if (inputs.CamParticles?.MistEmitter != null)
			{
				MistLevel.Process(Time.deltaTime, inputs.CamParticles.MistEmitter, f);
			}
			if (inputs.CamParticles?.SnowEmitter != null)
            {
                SnowLevel.Process(Time.deltaTime, inputs.CamParticles.SnowEmitter, f);
            }
			if (inputs.CamParticles?.RainEmitter != null)
			{
				RainLevel.Process(Time.deltaTime, inputs.CamParticles?.RainEmitter, f);
			}
			// Sun shafts are refreshed from the current blended intensity and color and follow the
			// sun's transform every frame.
			if (inputs.CamEffects?.SunShafts != null)
			{
				var sunShafts = inputs.CamEffects.SunShafts;
				sunShafts.sunShaftIntensity = SunShaftIntensity.GetNow();
				sunShafts.sunColor = SunShaftColor.GetNow();
				sunShafts.sunTransform = Sun.Transform;
			}
			StormLevelFxLevel.Process(Time.deltaTime);
			// The cubemap is assigned only when the mode is not yet Custom, which in practice
			// means once; later frames skip this block.
			if (RenderSettings.defaultReflectionMode != DefaultReflectionMode.Custom)
			{
				RenderSettings.defaultReflectionMode = DefaultReflectionMode.Custom;
				RenderSettings.customReflection = R_Sky.CubeMapMorning.Get();
			}
            // Clamp01 keeps the reflection intensity in 0 to 1 whatever the options hold.
            RenderSettings.reflectionIntensity = Mathf.Clamp01(_options.ReflectionProbeIntensity);

            // The trilight colors are scaled copies of this color: the sky gets it in full, the
            // equator gets grey times it, and the ground is always black.
            Color color = AmbientLight.GetNow()  * inputs.Preferences.LightFactor; 
			RenderSettings.ambientLight = color;
			RenderSettings.ambientMode = AmbientMode.Trilight;
			RenderSettings.ambientSkyColor = Color.white * color;
			RenderSettings.ambientEquatorColor = Color.grey * color;
			RenderSettings.ambientGroundColor = Color.black * color;
			// The horizon alpha is taken from the blended color before it is multiplied by the sun
			// color for the fog below.
			R_Sky.HorizonMaterial.Get().SetFloat("Alpha", FogColorAndHorizonAlpha.GetNow().a);
			R_Sky.HorizonMaterial.Get().SetFloat("_CameraAltitude", inputs.CamAltitude);
			_atmosphere.RunUpdate(_planetRadius, Sun.Transform, Sun.GetSunColor());
			_stormClouds.Update(StormCloudCover.GetNow(), PrecipitationLevel_StormLayer.GetNow(), GlowVariance_StormLayer.GetNow(), CloudSpeedDirection.GetNow(), Sun.GetSunColor(), Sun.Transform, _planetRadius);
			_clouds.Update(CloudCover.GetNow(), PrecipitationLevel.GetNow(), ColorVariance.GetNow(), colorVariance2, GlowVariance.GetNow(), ViewDistance.GetNow(), CloudSpeedDirection.GetNow(), Sun.GetSunColor(), Sun.Transform, _planetRadius);
			Sun.Update(timeOfDay, rayleighLevel, _planetRadius, SunIntensity.GetNow() * inputs.Preferences.SunFactor);
			_moon.Update(Sun.SunPosition, Sun.Transform.forward);
			_soundEffects.Update(RainFxLevel.GetNow(), StormLevelFxLevel.Current2, WindFxLevel.GetNow());
			_thunderAndLightning.Update(LightningFrequency.GetNow());
			_horizon.Update(inputs);
            // Both bounds are exclusive: at 12 the sun is on, while at exactly 6 or 19 the moon
            // light is on and the sun is off.
            if (timeOfDay < 19f && timeOfDay > 6f)
            {
                _moon.Light.enabled = false;
                Sun.SetSunOnOff(true);
            }
            else
            {
                _moon.Light.enabled = true;
                Sun.SetSunOnOff(false);
            }
            // Multiplying by the sun color also scales the alpha by the sun color's alpha.
            _fog.RunUpdate(FogColorAndHorizonAlpha.GetNow() * GetSunColor(), FogDensity.GetNow(), waveSettings, inputs);
		}

        /// <summary>
        /// Only sets targets and a blend time; values move when RunUpdate calls Process. Sun-shaft
        /// values, ambient light, color variance and cloud speed are not touched here.
        /// </summary>
        public void NewWeather(IEnvironmentWeather weather, float timeOfDay, float lerpTime, bool freshStart)
        {
            // A fresh start passes zero as the blend time for every target.
            if (freshStart)
            {
                lerpTime = 0f;
            }
            WindStrength.LerpTo(weather.WindModifier, lerpTime);
            WindFxLevel.LerpTo(weather.WindSoundFxLevel, lerpTime);
            CloudCover.LerpTo(weather.CloudCover, lerpTime);
            StormCloudCover.LerpTo(weather.StormCloudCover, lerpTime);
            RainFxLevel.LerpTo(weather.RainSoundFxLevel, lerpTime);
            RainLevel.LerpTo(weather.RainLevel, lerpTime);

            // StormLevelFxLevel blends two values together; its second value feeds the sound
            // effects in RunUpdate.
            StormLevelFxLevel.LerpTo(weather.StormLevel, weather.StormSoundFxLevel, lerpTime);
            LightningFrequency.LerpTo(weather.LightningFrequency, lerpTime);
            MistLevel.LerpTo(weather.MistLevel, lerpTime);
            SnowLevel.LerpTo(weather.SnowLevel, lerpTime);
            ViewDistance.LerpTo(weather.ViewDistance, lerpTime);
            ScatteringRadius.LerpTo(weather.ScatteringRadius, lerpTime);
            FogDensity.LerpTo(weather.FogDensity, lerpTime);
            // SunIntensity takes its target from the weather's ambient light intensity.
            SunIntensity.LerpTo(weather.AmbientLightIntensity, lerpTime);
            PrecipitationLevel.LerpTo(weather.PrecipitationLevel, lerpTime);
            PrecipitationLevel_StormLayer.LerpTo(weather.PrecipitationLevel_StormLayer, lerpTime);
            GlowVariance.LerpTo(weather.GlowVariance, lerpTime);
            GlowVariance_StormLayer.LerpTo(weather.GlowVariance_StormLayer, lerpTime);
            FogColorAndHorizonAlpha.LerpTo(weather.FogColorAndHorizonAlpha, lerpTime);
        }

        /// <summary>
        /// Sets day-phase multipliers rather than targets, so a phase change and a weather blend
        /// can both apply to the same Variable.
        /// </summary>
        public void UpdateToPhase(ICycleManager phases, float time)
        {
            SunShaftIntensity.PhaseMultiple = phases.GetSunShaftIntensityFactor(time);
            FogColorAndHorizonAlpha.PhaseMultiple = phases.GetHorizonColor(time);
            // Ambient light gets color times intensity, while SunIntensity gets the same intensity
            // factor on its own.
            AmbientLight.PhaseMultiple = phases.GetAmbientLightColor(time) * phases.GetAmbientLightIntensity(time);
            SunShaftColor.PhaseMultiple = phases.GetSunShaftColor(time);
            SunIntensity.PhaseMultiple = phases.GetAmbientLightIntensity(time);
            // Both cloud layers' precipitation levels share the cloud brightness factor for the
            // phase.
            PrecipitationLevel.PhaseMultiple = phases.GetCloudBrightnessFactor(time);
            PrecipitationLevel_StormLayer.PhaseMultiple = phases.GetCloudBrightnessFactor(time);
        }

        /// <summary>
        /// Under unit testing nothing is moved and the stored radius is left unchanged.
        /// </summary>
        public void ShiftPlanet(Vector3 framePositionOfPlanetCentre, Vector3 cameraPosition, PlanetRadiusData planetRadius)
		{
			if (Constants.Get.IsUnitTesting)
			{
				return;
			}
			ShiftPlanetInternal(framePositionOfPlanetCentre, cameraPosition, planetRadius);
		}

		private void ShiftPlanetInternal(Vector3 framePositionOfPlanetCentre, Vector3 cameraPosition, PlanetRadiusData  planetRadius)
        {
		    _planetRadius = planetRadius;
            Transform cloudHandler = uniSkyClone.transform.Find("Cloud Handler");
			Transform skyHandler = uniSkyClone.transform.Find("Sky Handler");
            Transform stormCloudHandler = uniSkyClone.transform.Find("Storm Cloud Handler");
		    Vector3 centre;

		    // On a flat world the handlers sit under the camera at depth equal to the radius; with
		    // radius 10000 and camera at (5, 40, 7), the centre is (5, -10000, 7). On a round
		    // world they centre on the planet.
		    if (planetRadius.FlatWorld)
		    {
		        centre = cameraPosition;
		        centre.y = -planetRadius.Radius;
            }
		    else
		    {
		        centre = framePositionOfPlanetCentre;
		    }

			cloudHandler.position = centre;
			skyHandler.position = centre;
			stormCloudHandler.position = centre;
			// Scales set radius plus an offset, so with radius 10000 the clouds scale to 11000,
			// the storm layer to 11150 and the sky to 11250, nesting clouds inside storm inside
			// sky.
			cloudHandler.localScale = Vector3.one * (planetRadius.Radius + 1000f);
			skyHandler.localScale = Vector3.one * (planetRadius.Radius + 1250f);
            stormCloudHandler.localScale = Vector3.one * (planetRadius.Radius + 1150f);
		}
      
		/// <summary>
		/// Root of the prefab copy; ShiftPlanetInternal looks up its handler children by name on
		/// every call.
		/// </summary>
		private GameObject uniSkyClone;
		private StormCloudLayer _stormClouds;
		private AtmosphereSettings _atmosphere;
		private CloudScript _clouds;
		private Moon _moon;
		private SoundFx _soundEffects;
		private ThunderAndLightning _thunderAndLightning;
		private Fog _fog;
		private HorizonToSeaLevel _horizon;
		private SeagullFlock _flock;
	    private MAdvGraphics _options;
    }
}
