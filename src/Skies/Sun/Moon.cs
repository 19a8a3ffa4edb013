/*
 * Keeps the moon opposite the sun, its light pointing the other way. Sky switches the moon's light
 * on while the sun's is off.
 */
using UnityEngine;

namespace SeltaVel.Environments.Skies.Sun
{
    public class Moon
    {
        private readonly Transform _transform;

        public Moon(Transform moon)
        {
            _transform = moon;
            Light = moon.GetComponent<Light>();
        }

        public Light Light { get; private set; }

        public void Update(Vector3 sunPosition, Vector3 sunForward)
        {
            _transform.position = -sunPosition;
            _transform.forward = -sunForward;
        }
    }
}
