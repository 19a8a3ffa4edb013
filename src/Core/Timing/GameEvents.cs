// Part of the game's own code that the module calls: the game's events, raised by its loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SeltaVel.Core.Timing
{
    /// <summary>
    /// The handlers of one event. Raising calls them in the order they registered, over a copy, so
    /// a handler may unregister itself while the event is raised.
    /// </summary>
    public abstract class GameEventHandlers<THandler> where THandler : Delegate
    {
        protected readonly List<THandler> _handlers = new List<THandler>();

        /// <summary>
        /// A unique handler already registered is not added a second time.
        /// </summary>
        public void RegWithEvent(THandler handler, bool unique = true)
        {
            if (!unique || !this._handlers.Contains(handler))
            {
                this._handlers.Add(handler);
            }
        }

        public void UnregWithEvent(THandler handler)
        {
            this._handlers.Remove(handler);
        }
    }

    public class GameEvent : GameEventHandlers<Action>
    {
        public void Raise()
        {
            foreach (var handler in this._handlers.ToArray())
            {
                handler();
            }
        }
    }

    public class GameEvent<T> : GameEventHandlers<Action<T>>
    {
        public void Raise(T value)
        {
            foreach (var handler in this._handlers.ToArray())
            {
                handler(value);
            }
        }
    }

    public class GameEvents
    {
        public static readonly GameEvent StartEvent = new GameEvent();
        public static readonly GameEvent<ITimeStep> UpdateEvent = new GameEvent<ITimeStep>();
        public static readonly GameEvent OriginMoved = new GameEvent();
        public static readonly GameEvent PrePreLateUpdate = new GameEvent();
        public static readonly GameEvent OnRenderUpdate = new GameEvent();
        public static readonly GameEvent<bool> OnApplicationFocused = new GameEvent<bool>();
        public static readonly GameEvent WaterFrequencyChanged = new GameEvent();
        public static readonly GameEvent<Camera> RenderInSecondaryCamera = new GameEvent<Camera>();

        public void __WaterFrequencyChanged()
        {
            WaterFrequencyChanged.Raise();
        }

        public void __RenderInSecondaryCamera(Camera camera)
        {
            RenderInSecondaryCamera.Raise(camera);
        }
    }
}
