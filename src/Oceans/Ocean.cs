/*
 * Moves ocean settings toward weather targets and pushes them each frame to the GPU Hydrofoam
 * component or to the legacy CPU ocean material, as set by the ForceCpuOcean graphics option.
 * NewWeather sets lerp targets and UpdateToPhase sets time-of-day multipliers and the default
 * cubemap. RunUpdate then advances every Variable and applies the results. The cubemap swapper
 * scales reflectivity so that reflections fade out, the cubemap texture changes, and they fade
 * back in. LateUpdate uses the sea level stored by the last RunUpdate.
 */
using System;
using SeltaVel.Core;
using SeltaVel.Core.CSharp;
using SeltaVel.Core.Help;
using SeltaVel.Core.Logger;
using SeltaVel.Core.SeaSurface;
using SeltaVel.Core.Timing;
using SeltaVel.Environments.InternalVariables;
using SeltaVel.Environments.Oceans.Cubemapping;
using SeltaVel.Environments.Oceans.Hydrofoam;
using SeltaVel.Environments.Oceans.Legacy;
using SeltaVel.Environments.Oceans.Transparency;
using SeltaVel.Environments.Specifications;
using SeltaVel.PlayerProfiles;
using UnityEngine;
using Math = System.Math;
using Object = UnityEngine.Object;
namespace SeltaVel.Environments.Oceans
{
    public class Ocean : IOcean, IEnvironmentModule
    {
        public Variable WaveAmplitude { get; private set; }
        public Variable WaveFrequency { get; private set; }
        public Variable WaveChop { get; private set; }
        public Variable DeepFoamThreshold { get; private set; }
        public Variable WaveSpeed { get; private set; }
        public HydroformComponent Hydrofoam { get; private set; }
        public CpuOcean CpuOcean { get; private set; }
        /// <summary>
        /// With the toggler gone, the next NewWeather builds a new one with no transition, and the
        /// cubemapper's next swap is instant again.
        /// </summary>
        public void Restart()
        {
            FrequencyToggler = null;
            Cubemapper.Reset();
        }
        public ColorVariable WaterColor = new ColorVariable(new Color(0.1f, 0.25f, 0.2f, 1));
        public ColorVariable CpuWaterColor = new ColorVariable(new Color(0.1f, 0.25f, 0.2f, 1f));
        public ColorVariable DeepWaterColor = new ColorVariable(new Color(0f, 0.2f, 0.2f, 0.4f));
        public FrequencyAndAmplitude<DiscontinuousVariables> FrequencyToggler = null;
        public Variable WaterReflectivity = new Variable(0.8f);
        public Variable WaterOpacity = new Variable(0.9f);
        public Variable WaterClarityFactor = new Variable(1f);
        private WindZone _windZone;
        public IWaterTransparency WaterTransparency = new WaterTransparency();
        private readonly MAdvGraphics GraphicOptions;
        public ObjectSwapper<Cubemap> Cubemapper = new ObjectSwapper<Cubemap>();
        /// <summary>
        /// Copied from inputs in RunUpdate and read in LateUpdate; it is 0 until the first
        /// RunUpdate.
        /// </summary>
        private float _meanSeaLevelForReflectionPlane = 0;
        private bool _weWantToRenderWater = true;
        public Ocean()
        {
            WaveChop = new Variable(1f);
            WaveAmplitude = new Variable(1);
            WaveFrequency = new Variable(0.7f);
            DeepFoamThreshold = new Variable(1000);
            WaveSpeed = new Variable(0.4f);
            GraphicOptions = ProfileManager.Instance.GetModule<MAdvGraphics>();
            // CpuOcean stays null when unit testing.
            if (!Constants.Get.IsUnitTesting) CpuOcean = new CpuOcean();
            Hydrofoam = new HydroformComponent(this.GraphicOptions.GpuWaterVertexDensity);
        }
        /// <summary>
        /// The WindZone is looked up or created only while the cached one compares null, so a
        /// destroyed zone is found or made again on the next call.
        /// </summary>
        private WindZone GetWindzone()
        {
            if (_windZone == null)
            {
                GameObject obj = GameObject.Find("WIND");
                if (obj == null)
                {
                    AdvLogger.LogInfo("Making a windzone called WIND");
                    obj = new GameObject("WIND");
                }
                _windZone = obj.EnsureComponent<WindZone>();
            }
            return _windZone;
        }
        public void NewWeather(IEnvironmentWeather weather, float timeOfDay, float lerpTime, bool freshStart)
        {
            // A fresh start makes every value jump straight to its new target.
            if (freshStart)
            {
                lerpTime = 0;
            }
            WaterColor.LerpTo(weather.WaterColorModifier, lerpTime);
            CpuWaterColor.LerpTo(weather.CpuOceanWaterColorModifier, lerpTime);
            DeepWaterColor.LerpTo(weather.SubsurfaceWaterColorModifier, lerpTime);
            WaterClarityFactor.LerpTo(weather.ClarityFactor, lerpTime);
            // This is read before LerpTo replaces the target: going from target 1 to 1.5 gives
            // 0.5, which is passed to BeginChange.
            float amp = weather.WaveAmplitude - WaveAmplitude.GetTarget();
            WaveAmplitude.LerpTo(weather.WaveAmplitude, lerpTime);
            // The first weather sets frequency and smoothness directly; later weathers start a
            // change timed from Time.time.
            if (FrequencyToggler == null)
                FrequencyToggler =
                    new FrequencyAndAmplitude<DiscontinuousVariables>(new DiscontinuousVariables(
                        weather.WaveFrequency, weather.WaveSmoothness));
            else
                FrequencyToggler.BeginChange(Time.time, new DiscontinuousVariables(weather.WaveFrequency, weather.WaveSmoothness), amp);
            WaveFrequency.LerpTo(weather.WaveFrequency, lerpTime);
            WaveChop.LerpTo(weather.WaveChop, lerpTime);
            WaveSpeed.LerpTo(weather.WaveSpeed, lerpTime);
            WaterReflectivity.LerpTo(weather.WaterReflectionModifier, lerpTime);
            WaterOpacity.LerpTo(weather.WaterOpacityModifier, lerpTime);
            DeepFoamThreshold.LerpTo(weather.DeepFoamThreshold, lerpTime);
            // The weather cubemap is used only when the hour is strictly between 6 and 18;
            // otherwise null makes the swapper fall back to the default map.
            if (weather.CubemapReflection != null && timeOfDay > 6 && timeOfDay < 18)
                Cubemapper.PriorityMapIs(weather.CubemapReflection);
            else
                Cubemapper.PriorityMapIs(null);
        }
        public void LateUpdate(Light sun)
        {
            if (!GraphicOptions.ForceCpuOcean) Hydrofoam.RunLateUpdate(sun, _meanSeaLevelForReflectionPlane);
            else CpuOcean.LateUpdate(null);
            // A valid second camera also gets the CPU ocean's late update, even when the GPU ocean
            // is used.
            if (Constants.Get.SecondCamData.IsValid) CpuOcean.LateUpdate(Constants.Get.SecondCamData.Main); }
        public void RunUpdate(ITimeStep dt, float timeOfDay, IWind wind, IEnvInputs inputs)
        {
            // At night the weather cubemap is dropped even without new weather; repeat calls with
            // null are ignored by the swapper.
            if (timeOfDay < 6 || timeOfDay > 18) Cubemapper.PriorityMapIs(null);
            _meanSeaLevelForReflectionPlane = inputs.MeanHeightOfWaterUnderReflectionObjects;
#region variables
            WaterReflectivity.Process(dt.DeltaTime);
            WaterOpacity.Process(dt.DeltaTime);
            WaterColor.Process(dt.DeltaTime);
            CpuWaterColor.Process(dt.DeltaTime);
            WaveAmplitude.Process(dt.DeltaTime);
            WaveFrequency.Process(dt.DeltaTime);
            WaterClarityFactor.Process(dt.DeltaTime);
            // Without a toggler the GPU amplitude is not scaled.
            var amp = 1f;
            if (FrequencyToggler != null)
            {
                ChangeType change =
                    FrequencyToggler.GetAmpFactorAndRun(Time.time, out amp,
                        out DiscontinuousVariables freq);
                // On any change the new frequency and smoothness go to Hydrofoam at once. On
                // ChangeType.Change in GPU mode, WaveAmplitude restarts from 0 toward its target
                // over WaveAmplitude.Over.
                if (change != ChangeType.None)
                {
                    Hydrofoam.waveSettings.Frequency = freq.Frequency;
                    Hydrofoam.waveSettings.Smooth = freq.Smoothness;
                    if (change == ChangeType.Change)
                        if (!GraphicOptions.ForceCpuOcean)
                            WaveAmplitude.LerpFromTo(0f, WaveAmplitude.GetTarget(), WaveAmplitude.Over);
                }
            }
            WaveChop.Process(dt.DeltaTime);
            WaveSpeed.Process(dt.DeltaTime);
            DeepFoamThreshold.Process(dt.DeltaTime);
            DeepWaterColor.Process(dt.DeltaTime);
            // reflectRatio multiplies reflectivity below, and swap is true on the single frame
            // when the new cubemap is applied.
            var reflectRatio = Cubemapper.GetReflectivity(out bool swap, out Cubemap to);
            if (swap)
            {
            if (GraphicOptions.ForceCpuOcean) R_Ocean.LegacyOceanMaterial.Get().SetTexture("_Reflection", to); 
            else Hydrofoam.reflectFX.SkyBox = to;
            }
#endregion
            WindZone windZone = GetWindzone();
            if (windZone != null)
            {
                // A magnitude of 10 gives windMain 0.4.
                windZone.windMain = wind.Magnitude / 25f;
                windZone.transform.forward = wind.Direction;
                windZone.transform.position = Vector3.zero;
            }
            // The CPU ocean is simulated when forced or when a second camera needs it. Wave
            // queries go to it only when it is forced.
            if(Constants.Get.SecondCamData.IsValid || GraphicOptions.ForceCpuOcean)
            {
                if(GraphicOptions.ForceCpuOcean) WaveQuery.CpuOceanOverride = this.CpuOcean;
                // Frequency 0.15 gives scaleDown 0.5, and 0.7 gives 2.33, capped to 1. Amplitude 2
                // with wave factor 1 at frequency 0.15 gives 1, and the result never exceeds 7.
                float scaleDown = Mathf.Max(0.05f, this.WaveFrequency.GetNow()) / 0.3f; //due to the sea not being
                scaleDown = Mathf.Min(scaleDown, 1f); //large enough for these to work
                CpuOcean.Update(dt, Mathf.Min(this.WaveAmplitude.GetNow() *
                                              inputs.Preferences.WaveFactor * scaleDown, 7f), 
                    this.WaveChop.GetNow());
                Material legacy = R_Ocean.LegacyOceanMaterial.Get();
                legacy.SetFloat("_ReflectPower", this.WaterReflectivity.GetNow() * reflectRatio);
                legacy.SetFloat("_Opacity", this.WaterOpacity.GetNow());
                legacy.SetColor("_Color", CpuWaterColor.GetNow());
            }
            if (!GraphicOptions.ForceCpuOcean)
            {
                WaveQuery.CpuOceanOverride = null;
                this.Hydrofoam.waveSettings.Amplitude = this.WaveAmplitude.GetNow() *
                                                        inputs.Preferences.WaveFactor * amp;
                this.Hydrofoam.waveSettings.Chop = this.WaveChop.GetNow();
                // Deep foam is on only below the 1000 default. The threshold grows with wave
                // factors above 1 (500 at factor 2 gives 1000) and is left as is below 1.
                this.Hydrofoam.shoreFX.deepFoam.EnableDeepFoam = this.DeepFoamThreshold.GetNow() < 1000;
                Hydrofoam.shoreFX.deepFoam.Threshold = this.DeepFoamThreshold.GetNow() * Math.Max(1f,
                    inputs.Preferences.WaveFactor);
                this.Hydrofoam.waveSettings.Speed = this.WaveSpeed.GetNow();
                // The wind vector's yaw plus 90 is passed through Angles.FixRot180To180; wind
                // toward +x gives 180.
                this.Hydrofoam.waveSettings.Direction = Angles.FixRot180To180(Quaternion.LookRotation
                    (wind.DirectionAndMagnitude).eulerAngles.y + 90);
                this.Hydrofoam.ClarityFactor = inputs.Preferences.ClarityFactor 
                    * this.WaterClarityFactor.GetNow();
                this.Hydrofoam.RunUpdate(dt);
                this.Hydrofoam.surfaceFX.WaterColor = this.WaterColor.GetNow();
                Hydrofoam.subsurfaceFX.SubsurfaceColor = this.DeepWaterColor.GetNow();
                this.Hydrofoam.surfaceFX.ReflectBlend = this.WaterReflectivity.GetNow() * reflectRatio;
            }
            WaterTransparency.LateUpdate(inputs, GraphicOptions.ForceCpuOcean);
        }

        public void UpdateToPhase(ICycleManager phases, float timeOfDay)
        {
            // All three water colours share one phase multiplier. The phase cubemap goes in as the
            // default map, which swaps only when no weather cubemap is set.
            WaterColor.PhaseMultiple = phases.GetWaterColor(timeOfDay);
            CpuWaterColor.PhaseMultiple = phases.GetWaterColor(timeOfDay);
            DeepWaterColor.PhaseMultiple = phases.GetWaterColor(timeOfDay);
            WaterReflectivity.PhaseMultiple = phases.GetWaterReflectivity(timeOfDay);
            WaterOpacity.PhaseMultiple = phases.GetWaterOpacity(timeOfDay);
            Cubemapper.DefaultMapIs(phases.GetCubemapReflection(timeOfDay));
        }
    }
}
