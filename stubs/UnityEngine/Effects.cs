// Stands in for the Unity engine's particles, audio, wind, physics and animation: they store and record (Unity is on no registry and cannot run here).
using System.Collections;

namespace UnityEngine
{
    public enum ParticleSystemSimulationSpace
    {
        World = 1
    }

    public class ParticleSystem : Component
    {
        private ParticleSystemSimulationSpace simulationSpace;
        private MinMaxCurve rateOverTime = 10;

        public MainModule main => new MainModule(this);

        public EmissionModule emission => new EmissionModule(this);

        // As in Unity, a module is a handle that writes through to its system.
        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system) => this.system = system;

            public ParticleSystemSimulationSpace simulationSpace
            {
                get => this.system.simulationSpace;
                set => this.system.simulationSpace = value;
            }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system) => this.system = system;

            public MinMaxCurve rateOverTime
            {
                get => this.system.rateOverTime;
                set => this.system.rateOverTime = value;
            }
        }

        public struct MinMaxCurve
        {
            public float constant;

            public MinMaxCurve(float constant) => this.constant = constant;

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }
    }

    public class AudioClip : Object
    {
        internal AudioClip()
        {
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) => new AudioClip { name = name };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool playOnAwake { get; set; } = true;
        private float vol = 1;

        // Unity clamps the volume to 0..1.
        public float volume
        {
            get => this.vol;
            set => this.vol = Mathf.Clamp01(value);
        }

        public float pitch { get; set; } = 1;
        public bool loop { get; set; }
        public float minDistance { get; set; } = 1;

        // The stand-in has no sound to end, so a source plays until stopped.
        public bool isPlaying { get; private set; }

        public void Play() => this.isPlaying = this.clip != null;
    }

    public class WindZone : Component
    {
        public float windMain { get; set; } = 1;
    }

    public class Rigidbody : Component
    {
        private Vector3 force;

        public Vector3 velocity { get; set; }

        public float mass { get; set; } = 1;

        public void AddForce(Vector3 force) => this.force += force;

        // Run by StandInHost.Frame: the forces added since the last step accelerate the body, which then moves.
        internal void Step(float deltaTime)
        {
            this.velocity += this.force / this.mass * deltaTime;
            this.transform.position += this.velocity * deltaTime;
            this.force = Vector3.zero;
        }
    }

    public class AnimationState
    {
        public float speed { get; set; } = 1;
    }

    // Each Animation holds one default state.
    public class Animation : Behaviour, IEnumerable
    {
        private readonly AnimationState[] states = { new AnimationState() };

        public bool Play() => true;

        public IEnumerator GetEnumerator() => this.states.GetEnumerator();
    }
}
