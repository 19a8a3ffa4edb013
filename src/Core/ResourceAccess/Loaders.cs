// Part of the game's own code that the module calls: assets from the Resources folder, loaded on first use.
using UnityEngine;

namespace SeltaVel.Core.ResourceAccess
{
    /// <summary>
    /// Loads the asset at the path the first time it is asked for and keeps it; a missing asset
    /// gives null (and is looked for again), one destroyed since is loaded again.
    /// </summary>
    public class LoaderSimple<T> where T : Object
    {
        private readonly string _path;
        private T _asset;

        public LoaderSimple(string path)
        {
            this._path = path;
        }

        public virtual T Get()
        {
            if (this._asset == null)
            {
                this._asset = Resources.Load<T>(this._path);
            }
            return this._asset;
        }
    }

    public class TexLoader : LoaderSimple<Texture2D>
    {
        public TexLoader(string path) : base(path)
        {
        }
    }

    public class AudioClipLoader : LoaderSimple<AudioClip>
    {
        public AudioClipLoader(string path) : base(path)
        {
        }
    }

    /// <summary>
    /// With ownCopy, hands out a copy of the material, made once, so that what is set on it stays
    /// off the asset and every other user of it.
    /// </summary>
    public class MaterialLoader : LoaderSimple<Material>
    {
        private readonly bool _ownCopy;
        private Material _copy;

        public MaterialLoader(string path, bool ownCopy) : base(path)
        {
            this._ownCopy = ownCopy;
        }

        public override Material Get()
        {
            Material asset = base.Get();
            if (!this._ownCopy || asset == null)
            {
                return asset;
            }
            if (this._copy == null)
            {
                this._copy = new Material(asset);
            }
            return this._copy;
        }
    }

    public class GameObjectLoader : LoaderSimple<GameObject>
    {
        public GameObjectLoader(string path) : base(path)
        {
        }

        /// <summary>
        /// A new copy of the prefab, under the parent when one is given.
        /// </summary>
        public GameObject InstantiateACopy(Transform parent = null)
        {
            return Object.Instantiate(this.Get(), parent);
        }
    }

    /// <summary>
    /// A prefab whose root carries the component: each copy hands out its component.
    /// </summary>
    public class ComponentLoader<T> where T : Component
    {
        private readonly GameObjectLoader _prefab;

        public ComponentLoader(string path)
        {
            this._prefab = new GameObjectLoader(path);
        }

        public T InstantiateACopy(Transform parent)
        {
            return this._prefab.InstantiateACopy(parent).GetComponent<T>();
        }
    }
}
