using UnityEngine;

namespace SeltaVel.Environments
{
    /// <summary>
    /// Effects emitters that are stuck on the camera
    /// </summary>
    public interface ICamParticles
    {
        Transform ParticleTransform { get; }

        /// <summary>
        /// An effect that is intended to be stuck in front of the camera
        /// </summary>
        ParticleSystem RainEmitter { get; }

        /// <summary>
        /// An effect that is intended to be stuck in front of the camera
        /// </summary>
        ParticleSystem MistEmitter { get; }

        /// <summary>
        /// An effect that is intended to be stuck in front of the camera
        /// </summary>
        ParticleSystem SnowEmitter { get;}

        /// <summary>
        /// An effect that is intended to be stuck in front of the camera
        /// </summary>
        ParticleSystem SnowDustEmitter { get; }

        /// <summary>
        /// An effect that is intended to be stuck in front of the camera
        /// </summary>
        ParticleSystem Bubbles { get; }

    }
}
