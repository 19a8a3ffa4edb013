/*
 * Manages a fade-out and fade-in around a swap of a frequency setting. BeginChange records a new
 * target and places BeginTime on a timeline where the fade-out runs for 2 seconds up to MidTime
 * and the fade-in runs for 3 seconds up to EndTime. GetAmpFactorAndRun is then polled with the
 * same clock. Before MidTime it returns the old frequency with a falling factor, and after MidTime
 * it returns the new frequency with a rising factor. The _swapped flag makes the switch get
 * reported once per change. With the default BeginTime of -100, the first poll lands past EndTime
 * and reports Initialise.
 */
using System;
using System.Collections.Generic;
using SeltaVel.Core.Help;

namespace SeltaVel.Environments.InternalVariables
{
    public enum ChangeType
    {
        None,
        Initialise,
        Change
    }

    public class FrequencyAndAmplitude<T> where T : class, new()
    {
        public float AmpFactor = 1;
        public float BeginTime = -100;

        private T _newFreq = new T();
        private T _oldFreq;
        private bool _swapped = false;

        public FrequencyAndAmplitude(T initialValues)
        {
            _oldFreq = initialValues;
            _newFreq = initialValues;
        }

        public float MidTime { get { return BeginTime + 2.0f; } }
        public float EndTime { get { return MidTime + 3.0f; } }

        public void BeginChange(float time, T newFrequency, float amplitudeDifference = 0)
        {
            // Taken when _oldFreq is still null. The value is adopted at once with no fade.
            if (EqualityComparer<T>.Default.Equals(_oldFreq, default(T)))
            {
                _oldFreq = newFrequency;
                _newFreq = newFrequency;
                _swapped = false;
            }
            else if (!EqualityComparer<T>.Default.Equals(newFrequency, _newFreq))
            {
                // Cleared so the next poll reports this change once.
                _swapped = false;

                // Wave begin change but not yet arrived - just update new freq
                if (time <= MidTime)
                {
                    // The fade-out is still running or has not begun, so only the target changes
                    // and the timing stays the same.
                    _newFreq = newFrequency;
                }

                // Wave begin change but mid way - add another wave referring to the old wave so we get a wave intertwining
                else if (time < EndTime)
                {
                    // Moves BeginTime so that the fade-in already done is matched by fade-out
                    // still to go. For example, with BeginTime 0 (Mid 2, End 5) and time 3.5, the
                    // call is 1.5 of 3 seconds into the fade-in. BeginTime becomes 2.5 (Mid 4.5,
                    // End 7.5), so the call is 1 of 2 seconds into the new fade-out.
                    BeginTime = time - (2.0f - 0.6666667f * (time - MidTime));
                    _oldFreq = _newFreq;
                    _newFreq = newFrequency;
                }

                // Wave begin change but wave endded - add another change period first.
                else
                {
                    // The previous change has finished, so a full new cycle starts at this time.
                    BeginTime = time;
                    _oldFreq = _newFreq;
                    _newFreq = newFrequency;
                }
            }
        }

        public ChangeType GetAmpFactorAndRun(float time, out float ampFactor, out T frequency)
        {
            if (time > EndTime)
            {
                ampFactor = 1.0f;
                frequency = _newFreq;

                if (!_swapped)
                {
                    _swapped = true;
                    return ChangeType.Initialise;
                }
                else
                {
                    return ChangeType.None;
                }
            }
            else if (time >= MidTime)
            {
                // Between MidTime and EndTime, the factor rises from 0 to 1 on the new frequency.
                ampFactor = Interp.TwoPointsClamped(MidTime, EndTime, 0.0f, 1.0f, time);
                frequency = _newFreq;

                if (!_swapped)
                {
                    _swapped = true;
                    return ChangeType.Change;
                }
                else
                {
                    return ChangeType.None;
                }
            }
            else
            {
                ampFactor = Interp.TwoPointsClamped(BeginTime, MidTime, 1.0f, 0.0f, time);
                frequency = _oldFreq;
                return ChangeType.None;
            }
        }

    }
}
