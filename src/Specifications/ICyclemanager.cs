using System.Linq;
using UnityEngine;

namespace SeltaVel.Environments.Specifications
{
    /// <summary>
    /// This thing stores a representation of a day using numbers from 0 to 1 and defining the quanities associated with a daily cycle depending on the current time
    /// </summary>
    public interface ICycleManager
    {
        /// <summary>
        /// Gets the factor by which cloud brightness should be multiplied
        /// </summary>
        float GetCloudBrightnessFactor(float t);

        /// <summary>
        /// Gets the intensity of the ambient lighting
        /// </summary>
        float GetAmbientLightIntensity(float t);

        /// <summary>
        /// Gets the new color for the ambient light
        /// </summary>
        Color GetAmbientLightColor(float t);

        /// <summary>
        /// Gets the color of horizon
        /// </summary>
        Color GetHorizonColor(float t);

        /// <summary>
        /// Returns a value for the informed time of day, using advanced time.
        /// </summary>
        float GetSpeedOfTime(float t);

        /// <summary>
        /// Gets the reconfigures sun shaft color
        /// </summary>
        Color GetSunShaftColor(float t);

        /// <summary>
        /// Gets the factor by which sun shaft intensity should be multiplied
        /// </summary>
        float GetSunShaftIntensityFactor(float t);

        /// <summary>
        /// Gets the new water color for the progression of the day according to time
        /// </summary>
        Color GetWaterColor(float t);

        /// <summary>
        /// Gets the factor by which water opacity should be multiplied
        /// </summary>
        float GetWaterOpacity(float t);

        /// <summary>
        /// Gets the factor by which water reflectivity should be multiplied
        /// </summary>
        float GetWaterReflectivity(float t);

        /// <summary>
        /// Gets the cubemap reflection for the progression of the day. The cubemap contains images (ie. selected sky or sky with cloud texture) on all 6 directions.
        /// </summary>
        Cubemap GetCubemapReflection(float t);
    }
}
