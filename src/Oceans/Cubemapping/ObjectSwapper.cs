/*
 * Picks which of two maps is shown, the priority map when set and otherwise the default, and turns
 * each change into a Swap. A Swap fades a reflectivity factor from 1 to 0, reports the moment to
 * switch, then fades back to 1. DefaultMapIs and PriorityMapIs create a Swap only while none is
 * pending, and GetReflectivity, polled each frame, advances it and clears it when done. The first
 * swap after construction or Reset has zero fade time.
 */
using System;
using System.Collections.Generic;
using SeltaVel.Core.Widgets;

namespace SeltaVel.Environments.Oceans.Cubemapping
{
    public class ObjectSwapper<T>
    {
        /// <summary>
        /// Clears both maps and re-arms the instant first swap; a Swap already held in SwapRequest
        /// is left to finish.
        /// </summary>
        public void Reset()
        {
            _defaultMap = default(T);
            _priorityMap = default(T);
            _oneShot = true;
        }

        T _defaultMap;
        T _priorityMap;
        
        public void DefaultMapIs(T defaultMap)
        {
            // A change arriving while a swap is pending is dropped without being stored, so the
            // same value sent again later still counts as new.
            if ((EqualityComparer<T>.Default.Equals(defaultMap, _defaultMap)) || SwapRequest != null) return;
            _defaultMap = defaultMap;
            // A set priority map outranks the default: the default is recorded, but no swap is
            // queued until the priority map is cleared.
            if (!EqualityComparer<T>.Default.Equals(_priorityMap, default(T))) return;
            if (EqualityComparer<T>.Default.Equals(_defaultMap, default(T)))
            {
                SwapRequest = new Swap(default(T), _oneShot);
                _oneShot = false;
            }
            else
            {
                SwapRequest = new Swap(_defaultMap, _oneShot);
                _oneShot = false;
            }
        }

        public void PriorityMapIs(T priorityMap)
        {
            if (EqualityComparer<T>.Default.Equals(_priorityMap, priorityMap) || SwapRequest != null) return;
            _priorityMap = priorityMap;
            // Clearing the priority map swaps back to the default last recorded.
            if (EqualityComparer<T>.Default.Equals(_priorityMap, default(T))) SwapRequest = new Swap(_defaultMap, _oneShot);
            else
            {
                SwapRequest = new Swap(_priorityMap, _oneShot);
            }
            _oneShot = false;
        }
        private bool _oneShot = true;

        public Swap SwapRequest = null;
    
        /// <summary>
        /// CanISwap runs before GetReflection, so on the switch frame the fade-in starts at zero
        /// elapsed time. For a first swap with fade time 0, swap is true, reflectivity is 1 and the
        /// request is cleared in the same call. With no request it returns 1 and swap false.
        /// </summary>
        public float GetReflectivity(out bool swap, out T to)
        {
            if (SwapRequest != null)
            {
                swap = SwapRequest.CanISwap();
                to = SwapRequest.CubeMap;
                bool finished = SwapRequest.GetReflection(out float val);
                if (finished) SwapRequest = null;
                return val;
            }
            swap = false;
            to = default(T);
            return 1;
        }
    
    
        public class Swap
        {
            private readonly ITicker _ticker;
            public T CubeMap { get; private set; }
            private bool _swapMade = false;
            private float _fadeTime = 1;

            public Swap(T map, bool instant)
            {
                CubeMap = map;
                _ticker = new Ticker_RealTime();
                _ticker.Now();
                if (instant) _fadeTime = 0;
            }

            public bool Finished() => _swapMade && _ticker.TimeSince > _fadeTime;

            public bool CanISwap()
            {
                if (!_swapMade)
                {
                    if (_ticker.TimeSince >= _fadeTime)
                    {
                        _swapMade = true;
                        _ticker.Now();
                        return true;
                    }
                }
                return false;
            }
        
            /// <summary>
            /// Before the switch it returns 1 - t/fade (fade 1, t 0.25 gives 0.75); after it,
            /// t/fade (t 0.25 gives 0.25). Once t reaches the fade time it returns true with 1.
            /// </summary>
            public bool GetReflection(out float reflectivity) 
            {
                if (!_swapMade)
                {
                    if (_ticker.TimeSince < _fadeTime) reflectivity = 1.0f - (_ticker.TimeSince / _fadeTime);
                    else reflectivity = 0;
                }
                else
                {
                    if (_ticker.TimeSince < _fadeTime) reflectivity= (_ticker.TimeSince / _fadeTime);
                    else
                    {
                        reflectivity = 1.0f;
                        return true;
                    }
                }
                return false;
            }
        }
    }
}
