/*
 * Turns the sun with the time of day and colours its light by the sun's height. The sun rises in
 * the east (+x) at 6, stands overhead at 12 and sets in the west at 18; at night it is below the
 * horizon. Its transform's forward points from the sun toward the scene, as a directional light's
 * does. The colour is white high up and loses blue, then green, as the light's path through the
 * air grows toward the horizon, faster with a larger rayleigh level; below the horizon it fades out.
 */
using SeltaVel.Core.UniverseRepresentation;
using UnityEngine;

namespace SeltaVel.Environments.Skies.Sun
{
    public class DirectionalSun
    {
        private readonly Light _light;
        private Color _sunColor = Color.white;

        public DirectionalSun(Transform sun)
        {
            Transform = sun;
            _light = sun.GetComponent<Light>();
        }

        public Transform Transform { get; private set; }

        /// <summary>
        /// Where the sun stands: opposite its forward, at the planet radius from the origin.
        /// </summary>
        public Vector3 SunPosition { get; private set; }

        public Light GetLight()
        {
            return _light;
        }

        public Color GetSunColor()
        {
            return _sunColor;
        }

        public void SetSunOnOff(bool on)
        {
            _light.enabled = on;
        }

        public void Update(float timeOfDay, float rayleighLevel, PlanetRadiusData planetRadius, float intensity)
        {
            // The elevation is 0 at 6, 90 at 12 and 180 at 18; at midnight it is -90, straight down.
            float elevation = (timeOfDay - 6f) / 12f * 180f;
            Transform.rotation = Quaternion.Euler(elevation, -90f, 0f);
            SunPosition = -Transform.forward * planetRadius.Radius;

            // The extra air the light crosses, 0 overhead and 19 at the horizon, times the rayleigh
            // level; each channel is scattered out of the light by it, blue most, then green.
            float height = Mathf.Sin(elevation * Mathf.Deg2Rad);
            float air = (1f / (Mathf.Max(height, 0f) + 0.05f) - 1f / 1.05f) * rayleighLevel;
            float fade = Mathf.Clamp01(1f + 4f * height);
            _sunColor = new Color(fade * Mathf.Exp(-0.00014f * air), fade * Mathf.Exp(-0.0012f * air), fade * Mathf.Exp(-0.003f * air));
            _light.color = _sunColor;
            _light.intensity = intensity;
        }
    }
}
