/*
 * Holds a colour that moves toward a target as Process is fed elapsed seconds, and reports it
 * scaled by PhaseMultiple. LerpTo starts a timed fade from the current colour, while Set jumps at
 * once and cancels any fade.
 */
using UnityEngine;

namespace SeltaVel.Environments.InternalVariables
{
    public class ColorVariable
    {
        private Color From;
        private Color To;
        private float Time;
        private float Over;
        private bool Lerping;
        private Color Current;
        public Color PhaseMultiple = new Color(1, 1, 1, 1);

        public ColorVariable(Color initialValue)
        {
            Current = initialValue;
        }

        public Color GetNow()
        {
            return Current * PhaseMultiple;
        }

        public void LerpTo(Color lerpToValue, float seconds)
        {
            Lerping = true;
            From = Current;
            To = lerpToValue;
            Over = seconds;
            Time = 0;

            // A zero or negative duration jumps straight to the target, and Over is reset to 1 so
            // it is never left at zero or below.
            if (seconds <= 0)
            {
                Lerping = false;
                Current = To;
                Over = 1;
            }
        }

        public void Set(Color color)
        {
            Current = color;
            Lerping = false;
        }

        public void Process(float t)
        {
            if (Lerping && Current != To)
            {
                Time += t;
                // With Over 2 and steps of 0.5, t goes 0.25, 0.5, 0.75, 1. Color.Lerp clamps t, so
                // Current lands exactly on To, and the next call stops the fade.
                Current = Color.Lerp(From, To, Time / Over);
            }
            else
            {
                Time = 0;
                Lerping = false;
            }
        }
    }
}
