/*
 * Drives the sky dome's shader: each RunUpdate sends the direction toward the sun, the sun colour
 * and the planet radius to the sky renderer's own material.
 */
using SeltaVel.Core.UniverseRepresentation;
using UnityEngine;

namespace SeltaVel.Environments.Skies
{
    public class AtmosphereSettings
    {
        private readonly Material _material;

        public AtmosphereSettings(Transform sky)
        {
            _material = sky.GetComponent<Renderer>().material;
        }

        public void RunUpdate(PlanetRadiusData planetRadius, Transform sunTransform, Color sunColor)
        {
            // The sun's backward axis points from the scene toward the sun.
            _material.SetVector("_SunDir", -sunTransform.forward);
            _material.SetVector("_SunColor", sunColor);
            _material.SetFloat("_PlanetRadius", planetRadius.Radius);
        }
    }
}
