/*
 * Drives the storm cloud shader. When cloud cover is very low, each Update hides the renderer and
 * returns. Otherwise it sends cover, precipitation, glow, speed, sun colour and angle, planet
 * radius and camera altitude to the material. The inherited off flag makes the renderer toggle
 * only on transitions.
 */
using SeltaVel.Core.UniverseRepresentation;
using UnityEngine;

namespace SeltaVel.Environments.Skies.Clouds
{
    public class StormCloudLayer : AbstractCloud
    {
        public StormCloudLayer( Transform stormCloudTransform ) : base( stormCloudTransform )
        {
        }

        public void Update(
            float cloudCover,
            float precipitationLevel,
            float glowVariance,
            Vector3 speed,
            Color sunColor,
            Transform sunTransform,
            PlanetRadiusData innerRadius
        )
        {
            // At cover of -3.5 or below, the layer is hidden and no shader values are sent.
            if ( cloudCover <= -3.5 )
            {
                if ( !off )
                {
                    _renderer.enabled = false;
                    off = true;
                }
                return;
            }
			
            if ( off )
            {
                _renderer.enabled = true;
                off = false;
            }

            _material.SetVector( "_SunColor", sunColor );
            // Game time is divided by 12, so the shader's animation clock runs at a twelfth of
            // game speed.
            _material.SetFloat( "Time", Time.time / 12f );
            _material.SetFloat( "_CloudCover", cloudCover );
            _material.SetFloat( "_PrecipLevel", precipitationLevel );
            // Takes the world y of the sun's backward axis, which is 1 when the sun's forward
            // points straight down.
            _material.SetFloat( "_SunAngle", sunTransform.TransformDirection( -Vector3.forward ).y );
            _material.SetFloat( "_GlowVar", glowVariance );
            _material.SetVector( "_Speed", speed );
            // Sun colour and sun angle are each written under two property names that differ only
            // in capitalisation.
            _material.SetVector( "_sunColor", sunColor );
            _material.SetFloat( "_sunAngle", sunTransform.TransformDirection( -Vector3.forward ).y );
            _material.SetFloat( "_InnerRadius", innerRadius.Radius );

            SetHeightAboveSeaLevel();
        }
    }
}
