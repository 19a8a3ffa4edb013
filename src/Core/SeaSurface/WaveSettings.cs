// Part of the game's own code that the module calls: the waves of a sea, as the shaders and queries see them.
using SeltaVel.Core.CSharp;
using SeltaVel.Core.Timing;
using SeltaVel.Core.UniverseRepresentation;
using UnityEngine;

namespace SeltaVel.Core.SeaSurface
{
    /// <summary>
    /// The lower-case fields are the raw values; setting the properties marks the block dirty, so
    /// the ocean sends them to the shaders. Time is the waves' phase clock (it already runs at
    /// their speed) and changes every frame without marking anything.
    /// </summary>
    public class WaveSettings : DirtyType
    {
        /// <summary>
        /// How fast Shift goes back to zero, in metres a second: slow enough not to be seen on a
        /// moving sea, it keeps the shifted positions small.
        /// </summary>
        private const float ShiftReductionSpeed = 2f;

        private static Frame _shiftFrame;
        private static Vector3 _shiftPlanetCentre;

        public float amplitude;
        public float frequency;
        public float speed;
        public float chop;
        public float smooth;
        public int vertComplexity;
        public int pixComplexity;
        public float direction;
        public bool opposingWaves;

        /// <summary>
        /// Added to frame positions before the waves are worked out (the shaders' _FrameShift),
        /// so that when the game moves the origin, the water stays where it was in the world.
        /// </summary>
        public static Vector3 Shift { get; set; }

        public float Time { get; set; }

        public float Amplitude
        {
            get { return this.amplitude; }
            set { SetField(ref this.amplitude, value); }
        }

        public float Frequency
        {
            get { return this.frequency; }
            set { SetField(ref this.frequency, value); }
        }

        public float Speed
        {
            get { return this.speed; }
            set { SetField(ref this.speed, value); }
        }

        public float Chop
        {
            get { return this.chop; }
            set { SetField(ref this.chop, value); }
        }

        public float Smooth
        {
            get { return this.smooth; }
            set { SetField(ref this.smooth, value); }
        }

        public int PixComplexity => this.pixComplexity;

        public int VertComplexity => this.vertComplexity;

        public float Direction
        {
            get { return this.direction; }
            set { SetField(ref this.direction, value); }
        }

        /// <summary>
        /// Called once the game has moved the origin and the main frame with it. The planet centre
        /// moves against the origin, so the waves are shifted by what it moved back since it was
        /// last seen: an origin moved 100 along x takes the centre from x = 0 to -100, and adds 100.
        /// </summary>
        public static void FrameShifted()
        {
            Frame frame = PlanetList.MainFrame;
            if (frame == _shiftFrame)
            {
                Shift += _shiftPlanetCentre - frame.PlanetCentre;
            }
            NoteFrame(frame);
        }

        /// <summary>
        /// Called each frame: slides the waves back toward no shift at ShiftReductionSpeed.
        /// </summary>
        public static void ReduceShift(ITimeStep dt)
        {
            Shift = Shift.normalized * Mathf.Max(0f, Shift.magnitude - ShiftReductionSpeed * dt.DeltaTime);
            NoteFrame(PlanetList.MainFrame);
        }

        private static void NoteFrame(Frame frame)
        {
            _shiftFrame = frame;
            _shiftPlanetCentre = frame.PlanetCentre;
        }

        /// <summary>
        /// The waves' height at a frame point, over the sea at rest: a wave of the amplitude
        /// travelling along the direction (degrees from x toward z), its phase turning frequency
        /// radians a metre, and a second one the other way when opposingWaves is set. Chop sharpens
        /// the crests as Gerstner waves do: the water slides toward them by up to chop / (1 + chop)
        /// radians of the wave, so the height here is that of the water which came from nearby.
        /// </summary>
        public float GetWaveHeight(Vector3 point)
        {
            Vector3 p = point + Shift;
            float radians = this.direction * Mathf.Deg2Rad;
            float along = p.x * Mathf.Cos(radians) + p.z * Mathf.Sin(radians);
            float height = Wave(along);
            if (this.opposingWaves)
            {
                height += Wave(-along);
            }
            return height;
        }

        private float Wave(float along)
        {
            float phase = this.frequency * along - this.Time;
            phase += this.chop / (1f + this.chop) * Mathf.Sin(phase);
            return this.amplitude * Mathf.Cos(phase);
        }
    }
}
