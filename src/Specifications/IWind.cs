using UnityEngine;

namespace SeltaVel.Environments.Specifications
{
    /// <summary>
    /// Something that represents the wind
    /// </summary>
    public interface IWind
    {
        /// <summary>
        /// Combination of magnitude and direction
        /// </summary>
        Vector3 DirectionAndMagnitude { get; }

        /// <summary>
        /// The normalized direction
        /// </summary>
        Vector3 Direction { get; }

        /// <summary>
        /// The magnitude
        /// </summary>
        float Magnitude { get; }

        /// <summary>
        /// Multiplies the wind vector by the informed factor
        /// </summary>
        IWind Multiply(float f);

        /// <summary>
        /// Scales the wind vector to a given magnitude
        /// </summary>
        IWind SetMagnitude(float f);
    }
}
