// Stands in for the rest of the game's code: the camera's sun-shaft image effect, as the sky sets it.
using UnityEngine;

namespace SeltaVel.Core.ImageEffects
{
    public class SunShafts
    {
        public float sunShaftIntensity;
        public Color sunColor;
        public Transform sunTransform;
    }
}
