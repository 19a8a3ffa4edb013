#region Usings

using System.Linq;
using UnityEngine;
using SeltaVel.Core.Help;
using SeltaVel.Effects;
using SeltaVel.Environments.Specifications;
using SeltaVel.Environments.Skies;

#endregion

namespace SeltaVel.Environments.InternalVariables
{
    #region Class Definitions

    public class Variable
    {
        // variable that holds the "from" value in a current lerp
        private float From;

        // variable that holds the "to" value in a current lerp        
        private float To;

        private float Time;

        // seconds to lerp between from and to over, can be zero
        public float Over { get; private set; }

        // if true, then lerping has started
        private bool Lerping;

        public float PhaseMultiple = 1;

        // the current value
        private float Current;

        #endregion

        #region Constructors
        public Variable(float initialValue)
        {
            Current = initialValue;
        }

        public void LerpTo(float lerpToValue, float seconds)
        {
            Lerping = true;
            From = Current;
            To = lerpToValue;
            Over = seconds;
            Time = 0;
            if (seconds <= 0)
            {
                Lerping = false;
                Current = To;
                Over = 1;
            }
        }

        public void LerpFromTo(float from, float to, float seconds)
        {
            LerpTo(to, seconds);
            From = from;
        }

        public void Set(float newVal)
        {
            Current = newVal;
            Lerping = false;
        }


        public float GetNow()
        {
            return Current * PhaseMultiple;
        }

        #endregion

        public void Process(float t)
        {
            if (Lerping && Current != To)
            {
                Time += t;
                Current = Mathf.Lerp(From, To, Time / Over);
            }
            else
            {
                Time = 0;
                Lerping = false;
            }
        }

        public void Process(float t, ParticleSystem PS, float multiplier = 1)
        {
            Process(t);
            var emm = PS.emission;
            emm.rateOverTime = Current*multiplier;
        }
        public float GetTarget()
        {
            return To;
        }
    }

    public class Vector3Variable
    {

        // variable that holds the "from" value in a current lerp
        public Vector3 From;

        // variable that holds the "to" value in a current lerp        
        public Vector3 To;

        public float Time;

        // seconds to lerp between from and to over, can be zero
        public float Over;

        // if true, then lerping has started
        public bool Lerping;

        // the current value
        public Vector3 Current;

        public void LerpTo(Vector3 lerpToValue, float seconds)
        {
            Lerping = true;
            From = Current;
            To = lerpToValue;
            Over = seconds;
            Time = 0;
            if (seconds <= 0)
            {
                Lerping = false;
                Current = To;
                Over = 1;
            }
        }

        public Vector3Variable(Vector3 initialValue)
        {
            Current = initialValue;
        }

        public Vector3 GetNow()
        {
            return Current;
        }

        public void Process(float t)
        {
            if (Lerping && Current != To)
            {
                Time += t;
                Current = Vector3.Lerp(From, To, Time / Over);
            }
            else
            {
                Time = 0;
                Lerping = false;
            }
        }
    }

    public class Vector4Variable
    {

        // variable that holds the "from" value in a current lerp
        public Vector4 From;

        // variable that holds the "to" value in a current lerp        
        public Vector4 To;

        public float Time;

        // seconds to lerp between from and to over, can be zero
        public float Over;

        // if true, then lerping has started
        public bool Lerping;

        // the current value
        public Vector4 Current;

        public void LerpTo(Vector4 lerpToValue, float seconds)
        {
            Lerping = true;
            From = Current;
            To = lerpToValue;
            Over = seconds;
            Time = 0;
            if (seconds <= 0)
            {
                Lerping = false;
                Current = To;
                Over = 1;
            }
        }

        public Vector4Variable(Vector4 initialValue)
        {
            Current = initialValue;
        }

        public void Process(float t)
        {
            if (Lerping && Current != To)
            {
                Time += t;
                Current = Vector4.Lerp(From, To, Time / Over);
            }
            else
            {
                Time = 0;
                Lerping = false;
            }
        }
    }
}
