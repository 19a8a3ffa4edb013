using System.Linq;
using UnityEngine;

namespace SeltaVel.Environments.InternalVariables
{
    public class TwoVariables
    {
        // variable that holds the "from" value in a current lerp
        public float From1;

        // variable that holds the "to" value in a current lerp        
        public float To1;

        // variable that holds the "from" value in a current lerp
        public float From2;

        // variable that holds the "to" value in a current lerp            
        public float To2;

        public float Time;

        // seconds to lerp between from and to over, can be zero
        public float Over;

        // if true, then lerping has started
        public bool Lerping;

        /// <summary>
        /// The Current1 stores the state of the first value being tracked
        /// </summary>
        public float Current1;

        /// <summary>
        /// The Current stores the state of the second value being tracked
        /// </summary>
        public float Current2;

        /// <summary>
        /// Starts a lerp between the two set points over a period of time.
        /// </summary>
        /// <param name="lerpToValue1">The destination for value 1</param>
        /// <param name="lerpToValue2">The destination for value 2</param>
        /// <param name="seconds">The total time to carry out the lerp for</param>
        public void LerpTo(float lerpToValue1, float lerpToValue2, float seconds)
        {
            Lerping = true;
            From1 = Current1;
            From2 = Current2;
            To1 = lerpToValue1;
            To2 = lerpToValue2;
            Over = seconds;
            Time = 0;
            if (seconds <= 0)
            {
                Lerping = false;
                Current1 = To1;
                Current2 = To2;
                Over = 1;
            }
        }

        public TwoVariables(float initialValue1, float initialValue2)
        {
            Current1 = initialValue1;
            Current2 = initialValue2;
        }

        public void Process(float t)
        {
            if (Lerping && ((Current1 != To1) || (Current2 != To2)))
            {
                Time += t;
                Current1 = Mathf.Lerp(From1, To1, Time / Over);
                Current2 = Mathf.Lerp(From2, To2, Time / Over);
            }
            else
            {
                Time = 0;
                Lerping = false;
            }
        }
    }
}
