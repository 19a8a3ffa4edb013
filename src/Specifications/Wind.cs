/*
 * Stores wind as one vector whose direction and length give heading and strength. Multiply and
 * SetMagnitude return new instances and leave this one unchanged.
 */
using UnityEngine;

namespace SeltaVel.Environments.Specifications
{
    public class Wind : IWind
    {
        public Wind(Vector3 directionAndMagnitude)
        {
            DirectionAndMagnitude = directionAndMagnitude;
        }
         
        public Vector3 DirectionAndMagnitude { get; set; }

        public Vector3 Direction
        {
            get { return DirectionAndMagnitude.normalized; }
        }

        public float Magnitude
        {
            get { return DirectionAndMagnitude.magnitude; }
        }

        public IWind Multiply(float f)
        {
            return new Wind(DirectionAndMagnitude * f);
        }

        /// <summary>
        /// The new magnitude is applied to the normalized direction; a zero vector normalizes to
        /// zero in Unity, so the result stays zero for any f.
        /// </summary>
        public IWind SetMagnitude(float f)
        {
            return new Wind(Direction * f);
        }
    }
}
