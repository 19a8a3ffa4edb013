// Part of the game's own code that the module calls: client-side interpolation of states from the server.
using System.Collections.Generic;
using UnityEngine;

namespace SeltaVel.Core.Networking
{
    public class State
    {
        public readonly float[] f;
        public readonly double time;

        public State(float[] f, double time)
        {
            this.f = f;
            this.time = time;
        }
    }

    /// <summary>
    /// Buffers the last states from the server in time order. CalculateStateNow finds the server's
    /// state at Network.time - Delay, interpolated between the states around that time or
    /// extrapolated from the newest two past the newest, and moves the local state toward it:
    /// ServerCopySlerpValue of the way (ServerCopySlerpValueExtrapolation when extrapolating).
    /// </summary>
    public class NetworkInterp
    {
        private const int BufferSize = 20;
        private readonly List<State> _states = new List<State>();

        public float Delay { get; set; }
        public float ServerCopySlerpValue { get; set; }
        public float ServerCopySlerpValueExtrapolation { get; set; }

        public void NewState(State state)
        {
            int i = this._states.Count;
            while (i > 0 && this._states[i - 1].time > state.time)
            {
                i--;
            }
            this._states.Insert(i, state);
            if (this._states.Count > BufferSize)
            {
                this._states.RemoveAt(0);
            }
        }

        /// <summary>
        /// With nothing buffered the local state is kept. Before the oldest state the oldest is used.
        /// </summary>
        public State CalculateStateNow(State local)
        {
            if (this._states.Count == 0)
            {
                return local;
            }

            double time = Network.time - this.Delay;
            int newest = this._states.Count - 1;
            int after = this._states.FindIndex(s => s.time >= time);
            bool extrapolating = after < 0;
            State from = this._states[extrapolating ? Mathf.Max(newest - 1, 0) : Mathf.Max(after - 1, 0)];
            State to = this._states[extrapolating ? newest : after];
            double span = to.time - from.time;
            float t = span > 0 ? (float)((time - from.time) / span) : 1f;
            float blend = extrapolating ? this.ServerCopySlerpValueExtrapolation : this.ServerCopySlerpValue;

            var values = new float[local.f.Length];
            for (int i = 0; i < values.Length; i++)
            {
                float server = from.f[i] + (to.f[i] - from.f[i]) * t;
                values[i] = Mathf.Lerp(local.f[i], server, blend);
            }
            return new State(values, local.time);
        }
    }
}
