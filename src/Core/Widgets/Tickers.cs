// Part of the game's own code that the module calls: timers on real time and on game time.
using UnityEngine;

namespace SeltaVel.Core.Widgets
{
    public interface ITicker
    {
        void Now();

        float TimeSince { get; }
    }

    /// <summary>
    /// Real seconds since it was made or last set to now; it keeps running while the game pauses.
    /// </summary>
    public class RealTime
    {
        private float _start = Time.realtimeSinceStartup;

        public float Since => Time.realtimeSinceStartup - this._start;

        public void Now()
        {
            this._start = Time.realtimeSinceStartup;
        }
    }

    public class Ticker_RealTime : RealTime, ITicker
    {
        public float TimeSince => this.Since;
    }

    /// <summary>
    /// Happened once the game time reaches the moment Now set; one never set has happened.
    /// </summary>
    public class GameTimeUntil
    {
        private float _until;

        public bool Happened => Time.time >= this._until;

        public void Now(float seconds)
        {
            this._until = Time.time + seconds;
        }
    }
}
