// Part of the game's own code that the module calls: one shared pool of each kind.
using System;
using System.Collections.Generic;

namespace SeltaVel.Core.Pooling
{
    public static class Pooler
    {
        private static readonly Dictionary<Type, object> Pools = new Dictionary<Type, object>();

        /// <summary>
        /// The pool of that type, made on first use.
        /// </summary>
        public static T GetPool<T>() where T : new()
        {
            if (!Pools.TryGetValue(typeof(T), out object pool))
            {
                pool = new T();
                Pools[typeof(T)] = pool;
            }
            return (T)pool;
        }
    }
}
