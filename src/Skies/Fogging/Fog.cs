/*
 * Switches the shared render fog and the main camera between three setups: above the average wave
 * height, underwater in a sealed space, and underwater in open water. RunUpdate compares the
 * camera height with the averaged waterline under it and calls one of three setters. The
 * above-water setter rewrites fog and clip planes on every call, because density depends on
 * altitude. The two underwater setters only do work when the camera state or the clarity
 * preference changes, which mState and mClarityUsed track. Bubble emission is on only in open
 * water, and a splash plays on entering it.
 */
using SeltaVel.Core;
using SeltaVel.Core.Enumerations;
using SeltaVel.Core.Help;
using SeltaVel.Core.Logger;
using SeltaVel.Core.Pooling;
using SeltaVel.Core.SeaSurface;
using SeltaVel.Core.UniverseRepresentation;
using SeltaVel.Effects.SoundSystem;
using SeltaVel.PlayerProfiles;
using UnityEngine;

namespace SeltaVel.Environments.Skies.Fogging
{
    public class Fog
    {
        private Camera mCam;

        /// <summary>
        /// Exponential-squared density equal to a linear far distance of 100, which is divided by
        /// the clarity preference in open water.
        /// </summary>
        public readonly float _belowWaterFogDensity;

        /// <summary>
        /// Same conversion for a far distance of 400, so a sealed space gets a thinner fog than
        /// open water.
        /// </summary>
        public readonly float _belowWaterSealedFogDensity;

        public float BelowWaterFarClip => mBelowWaterFarClip;

        /// <summary>
        /// Scaling by 1.2 multiplies every channel, so the colour comes out at about (0.3, 0.54,
        /// 0.51).
        /// </summary>
        public readonly Color _fogColorUnderwater = new Color(0.25f, 0.45f, 0.425f, 1f)*1.2f;
        private float mBelowWaterFarClip = 500f;

        /// <summary>
        /// Holds the clarity last applied underwater, so that a preference change re-applies
        /// density even when the state stays the same.
        /// </summary>
        private float mClarityUsed = -1;
        /// <summary>
        /// Starts at None, so the first call to any setter always applies its full setup.
        /// </summary>
        private CamState mState = CamState.None;

        /// <summary>
        /// Turns on exponential-squared fog in the global RenderSettings, which all cameras share.
        /// </summary>
        public Fog()
        {
            _belowWaterFogDensity = FogCalcs.FogLinearFarDistanceToExponentialSquaredDensity(100);
            _belowWaterSealedFogDensity = FogCalcs.FogLinearFarDistanceToExponentialSquaredDensity(400);

            GetCam();

            RenderSettings.fog = true;
            RenderSettings.fogMode =  FogMode.ExponentialSquared;
        }

        /// <summary>
        /// Gives the camera a light-grey background. RunUpdate calls this again for as long as the
        /// camera is still missing.
        /// </summary>
        private void GetCam()
        {
            mCam = Core.Constants.Get.CamData.Main;
            if (mCam != null) mCam.backgroundColor = new Color(0.8f, 0.8f, 0.8f);
        }


        /// <summary>
        /// Call this once per frame. If no camera can be found, it logs a warning on each call and
        /// leaves the fog unchanged.
        /// </summary>
        public void RunUpdate(Color fogColor, float densityFactor, WaveSettings currentWaveSettings, IEnvInputs inputs)
        {
            //Fetch some data
            if (mCam == null)
                GetCam();

            if (mCam != null)
            {
                var pos = mCam.transform.position;

                //calculate the wave average height
                var waterline = UniMath.MainFrame.GetWaterHeightAtFramePoint(currentWaveSettings, pos, QueryType.Average);


                // A camera exactly on the waterline counts as underwater. The sealed-space flag
                // only matters below the water.
                if (pos.y > waterline)
                {
                    SetAboveWater(fogColor, densityFactor, inputs);
                }
                else if (inputs.IsCamInSealedSpace)
                {
                    SetBelowWaterSealed(inputs);
                }
                else
                {
                    SetBelowWater(inputs);
                }
            }
            else
            {
                 AdvLogger.LogWarning("The camera has not been assigned in Environments.Skies.Fogging.Fog");
            }
        }

        private void SetAboveWater(Color fogColor, float densityFactor, IEnvInputs inputs)
        {
            RenderSettings.fogColor = fogColor;

            float alt = UniMath.MainFrame.GetAltitude(mCam.transform.position);

            const float baseFarclip = 500f;
            const float sixteenKfogImpact = 4f; // this means if we go 4000m up then the fog distance will be raised 16,000m.

            // Worked example: at altitude 0 the linear distance is 500, and at 4000 it is 500 +
            // 16000 = 16500. That distance is converted to a density and then scaled by
            // densityFactor.
            var fogDistance = baseFarclip + sixteenKfogImpact * alt;
            RenderSettings.fogDensity = FogCalcs.FogLinearFarDistanceToExponentialSquaredDensity(fogDistance)*densityFactor;

            // Clip planes come from the preferences and are set again on every call, so changes to
            // the preferences take effect at once.
            mCam.farClipPlane = inputs.Preferences.RequiredAboveWaterFarClipPlane;
            mCam.nearClipPlane = inputs.Preferences.RequiredAboveWaterNearClipPlane;

            // Clear flags, background and bubbles change only on entry from another state.
            if (mState != CamState.Above)
            {
                mState = CamState.Above;
                mCam.clearFlags = CameraClearFlags.Skybox;
                mCam.backgroundColor = new Color(0f, 0f, 0f);

                // Shut off the bubbles effect
                if (inputs.CamParticles?.Bubbles != null)
                {
                    var emission = inputs.CamParticles.Bubbles.emission;
                    emission.rateOverTime = 0;
                }
            }
        }

        private void SetBelowWaterSealed(IEnvInputs inputs)
        {
            // Applies the setup on entry to the sealed state, or when clarity has changed since it
            // was last applied.
            if (mState != CamState.Sealed || mClarityUsed != inputs.Preferences.ClarityFactor)
            {
                mState = CamState.Sealed;
                mCam.clearFlags = CameraClearFlags.SolidColor;
                RenderSettings.fogColor = _fogColorUnderwater;
                mCam.backgroundColor = _fogColorUnderwater;
                mCam.farClipPlane = 500;
                mCam.nearClipPlane = 0.01f;
                mClarityUsed = inputs.Preferences.ClarityFactor;

                // Clarity is clamped to 0.1..5, so the density lies between ten times and one
                // fifth of the base. For example, clarity 2 halves it.
                RenderSettings.fogDensity = _belowWaterSealedFogDensity/Clamping.Clamp(inputs.Preferences.ClarityFactor, 0.1f, 5);

                // Shut off the bubbles effect
                if (inputs.CamParticles?.Bubbles != null)
                {
                    var emission = inputs.CamParticles.Bubbles.emission;
                    emission.rateOverTime = 0;
                }
            }
        }

        private void SetBelowWater(IEnvInputs inputs)
        {
            if (mState != CamState.Below || mClarityUsed != inputs.Preferences.ClarityFactor)
            {

 
                // The splash plays only on a change of state into open water, including a change
                // from sealed. A clarity-only change does not play it.
                if (mState != CamState.Below && inputs.CamEffects.IsPlaySplashSound && inputs.SplashNoise != null) // play the splash sound effect
                {
                    SoundRequest soundRequest = new SoundRequest(inputs.SplashNoise, mCam.transform.position ) {Priority = SoundPriority.High, MinDistance = 5}; // Play at the cameras position and the splash sound
                                                                                                                                                                   // For some bizzare reason the position has to be set; otherwise it'll assume the sound is 'new'. This happens when the camera is on your ship... the sound, when the camera is on your ship, will always be new. It's stopped by this if.
                    Pooler.GetPool<AdvSoundManager>().PlaySound(soundRequest);
                }
 
                mState = CamState.Below;
                mCam.clearFlags = CameraClearFlags.SolidColor;
                RenderSettings.fogColor = _fogColorUnderwater;
                mCam.backgroundColor = _fogColorUnderwater;
                mCam.farClipPlane = mBelowWaterFarClip;
                mCam.nearClipPlane = 0.01f;
                mClarityUsed = inputs.Preferences.ClarityFactor;

                RenderSettings.fogDensity = _belowWaterFogDensity/Clamping.Clamp(inputs.Preferences.ClarityFactor, 0.1f, 5);

                // Enable the bubbles effect
                if (inputs.CamParticles?.Bubbles != null)
                {
                    var emission = inputs.CamParticles.Bubbles.emission;
                    // Emission is 1000 in open water, and both other setters set it to 0.
                    emission.rateOverTime = 1000;
                }
            }
        }
    }
}
