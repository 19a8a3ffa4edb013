// Part of the game's own code that the module calls: small helpers on game objects and lists.
using System.Collections.Generic;
using UnityEngine;

namespace SeltaVel.Core.CSharp
{
    public static class GameObjectExtensions
    {
        /// <summary>
        /// The object's component of that type, added when it has none.
        /// </summary>
        public static T EnsureComponent<T>(this GameObject gameObject) where T : Component
        {
            T component = gameObject.GetComponent<T>();
            return component != null ? component : gameObject.AddComponent<T>();
        }

        /// <summary>
        /// Parents the object under the scene object of that name, made when there is none.
        /// </summary>
        public static void ParentToThisPlace(this GameObject gameObject, string place)
        {
            GameObject parent = GameObject.Find(place);
            if (parent == null)
            {
                parent = new GameObject(place);
            }
            gameObject.transform.parent = parent.transform;
        }
    }

    public static class ListExtensions
    {
        public static T GetRandomFromList<T>(this List<T> list)
        {
            return list[Random.Range(0, list.Count)];
        }
    }
}
