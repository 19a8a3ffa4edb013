// Part of the game's own code that the module calls: the player's profile, one module of settings per kind.
using System;
using System.Collections.Generic;

namespace SeltaVel.PlayerProfiles
{
    public class ProfileManager
    {
        public static ProfileManager Instance { get; } = new ProfileManager();

        private readonly Dictionary<Type, object> _modules = new Dictionary<Type, object>();

        /// <summary>
        /// The profile's module of that type, made with its defaults on first use.
        /// </summary>
        public T GetModule<T>() where T : new()
        {
            if (!this._modules.TryGetValue(typeof(T), out object module))
            {
                module = new T();
                this._modules[typeof(T)] = module;
            }
            return (T)module;
        }
    }
}
