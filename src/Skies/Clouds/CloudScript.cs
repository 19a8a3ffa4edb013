/*
 * Drives the main cloud layer's shader. As in StormCloudLayer, very low cover hides the renderer
 * and sends nothing. Otherwise it sends cover, precipitation, both colour variances, glow, view
 * distance, speed, sun colour and angle, planet radius and camera altitude to the material.
 */
using SeltaVel.Core.UniverseRepresentation;
using UnityEngine;

namespace SeltaVel.Environments.Skies.Clouds
{
    public class CloudScript : AbstractCloud
    {
        public CloudScript( Transform cloudTransform ) : base( cloudTransform )
        {
        }

        public void Update(
            float cloudCover,
            float precipitationLevel,
            Vector3 colorVariance,
            Vector3 colorVariance2,
            float glowVariance,
            float viewDistance,
            Vector3 speed,
            Color sunColor,
            Transform sunTransform,
            PlanetRadiusData innerRadius
        )
        {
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
            _material.SetFloat( "_CloudCover", cloudCover );
            _material.SetFloat( "_PrecipLevel", precipitationLevel );
            _material.SetVector( "_ColorVar", colorVariance );
            _material.SetVector( "_ColorVar2", colorVariance2 );
            _material.SetFloat( "_GlowVar", glowVariance );
            _material.SetFloat( "_ViewDistance", viewDistance );
            _material.SetVector( "_Speed", speed );
            // 1 when the sun's forward points straight down.
            _material.SetFloat( "_SunAngle", sunTransform.TransformDirection( -Vector3.forward ).y );
            _material.SetFloat( "_InnerRadius", innerRadius.Radius );

            SetHeightAboveSeaLevel();
        }
    }
}
