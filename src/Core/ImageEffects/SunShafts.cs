// Part of the game's own code that the module calls: the camera's sun-shaft image effect, as the sky sets it.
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
