// Part of the game's own code that the module calls: one-off sounds played in the scene.
using System.Collections.Generic;
using UnityEngine;

namespace SeltaVel.Effects.SoundSystem
{
    public interface IAudioClip
    {
        AudioClip Clip { get; }
    }

    public enum SoundPriority
    {
        Normal,
        High,
    }

    public class SoundRequest
    {
        public SoundRequest(IAudioClip clip, Vector3 position)
        {
            this.Clip = clip;
            this.Position = position;
        }

        public IAudioClip Clip { get; }
        public Vector3 Position { get; }
        public SoundPriority Priority { get; set; }

        /// <summary>
        /// Within this distance the sound plays at full volume.
        /// </summary>
        public float MinDistance { get; set; } = 1f;
    }

    /// <summary>
    /// Plays each request from an audio source at its position, reusing sources that have
    /// finished.
    /// </summary>
    public class AdvSoundManager
    {
        private readonly List<AudioSource> _sources = new List<AudioSource>();

        public void PlaySound(SoundRequest request)
        {
            AudioSource source = this._sources.Find(s => s != null && !s.isPlaying);
            if (source == null)
            {
                source = new GameObject("Sound").AddComponent<AudioSource>();
                this._sources.Add(source);
            }
            source.transform.position = request.Position;
            source.clip = request.Clip.Clip;
            source.minDistance = request.MinDistance;
            source.Play();
        }
    }
}
