// Stands in for the Unity engine's object model (Unity is on no registry and cannot run here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        DontSave = 52,
        HideAndDontSave = 61
    }

    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public HideFlags hideFlags { get; set; }

        // Destroy acts at once here, as DestroyImmediate does, rather than at the end of the frame.
        public static void Destroy(Object obj)
        {
            if (obj != null)
            {
                obj.Kill();
            }
        }

        public static void DestroyImmediate(Object obj) => Destroy(obj);

        // The stand-in loads no scenes, so every object already outlives scene loads.
        public static void DontDestroyOnLoad(Object target)
        {
        }

        internal virtual void Kill() => this.destroyed = true;

        internal virtual Object Clone() => (Object)this.MemberwiseClone();

        // A GameObject (or a component's GameObject) is copied whole into the scene, keeping its local pose, and
        // Awake runs on the copy's MonoBehaviours once the hierarchy is built; other objects are copied.
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = original.Clone();
                copy.name = original.name + "(Clone)";
                return (T)copy;
            }
            List<Component> made = new List<Component>();
            GameObject clone = source.Copy(made);
            clone.name = source.name + "(Clone)";
            clone.transform.SetParent(parent, false);
            // Awake runs here on every copied MonoBehaviour even when the copy or its parent is
            // inactive, and no OnEnable follows, unlike Unity, which wakes only the behaviours of
            // active objects and then sends OnEnable.
            foreach (MonoBehaviour behaviour in made.OfType<MonoBehaviour>())
            {
                behaviour.Call("Awake");
            }
            return original is Component c ? (T)(Object)clone.components[source.components.IndexOf(c)] : (T)(Object)clone;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull == bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => o != null;

        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => base.GetHashCode();
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> live = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        private readonly bool inScene;

        public GameObject(string name) : this(name, true)
        {
        }

        // Objects built for a loaded prefab asset are not in the scene: GameObject.Find does not see them and
        // their MonoBehaviours do not wake.
        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            this.inScene = inScene;
            this.components.Add(new Transform { gameObject = this });
            if (inScene)
            {
                live.Add(this);
            }
        }

        public string tag { get; set; } = "Untagged";

        public int layer { get; set; }

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy => this.activeSelf && (this.transform.parent == null || this.transform.parent.gameObject.activeInHierarchy);

        public Transform transform => (Transform)this.components[0];

        public GameObject gameObject => this;

        /// <summary>
        /// Only the flag changes here, unlike Unity, which also sends OnEnable or OnDisable to the
        /// behaviours affected.
        /// </summary>
        public void SetActive(bool value) => this.activeSelf = value;

        public T AddComponent<T>() where T : Component => (T)this.AddComponent(typeof(T), this.inScene);

        internal Component AddComponent(Type type, bool awake)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            this.components.Add(c);
            // Awake runs whenever the object is in the scene, even if it is inactive, and no
            // OnEnable follows, unlike Unity, which wakes only active objects and then sends
            // OnEnable.
            if (awake && c is MonoBehaviour behaviour)
            {
                behaviour.Call("Awake");
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in this.components)
            {
                if (c is T found)
                {
                    return found;
                }
            }
            return default;
        }

        /// <summary>
        /// Only whole names are compared here, unlike Unity, which reads a name holding '/' as a
        /// path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => live.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        internal GameObject Copy(List<Component> made)
        {
            GameObject copy = new GameObject(this.name) { tag = this.tag, layer = this.layer, activeSelf = this.activeSelf };
            copy.transform.localPosition = this.transform.localPosition;
            copy.transform.localRotation = this.transform.localRotation;
            copy.transform.localScale = this.transform.localScale;
            foreach (Component c in this.components.Skip(1))
            {
                Component added = copy.AddComponent(c.GetType(), false);
                added.CopyFrom(c);
                made.Add(added);
            }
            foreach (Transform child in this.transform)
            {
                child.gameObject.Copy(made).transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        internal override void Kill()
        {
            foreach (Transform child in this.transform.children.ToArray())
            {
                child.gameObject.Kill();
            }
            this.transform.SetParent(null, false);
            this.components.ForEach(c => c.destroyed = true);
            live.Remove(this);
            this.destroyed = true;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => this.gameObject.transform;

        public override string name
        {
            get => this.gameObject.name;
            set => this.gameObject.name = value;
        }

        public T GetComponent<T>() => this.gameObject.GetComponent<T>();

        // What Instantiate copies from the original component beyond a fresh one of its type.
        internal virtual void CopyFrom(Component source)
        {
        }

        /// <summary>
        /// Destroying a Transform is not refused here and removes it from the component list,
        /// unlike Unity, which refuses to destroy a Transform.
        /// </summary>
        internal override void Kill()
        {
            this.gameObject.components.Remove(this);
            this.destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;

        public bool isActiveAndEnabled => this.enabled && this.gameObject.activeInHierarchy;

        internal override void CopyFrom(Component source) => this.enabled = ((Behaviour)source).enabled;
    }

    public class MonoBehaviour : Behaviour
    {
        internal static readonly List<(MonoBehaviour behaviour, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        internal bool started;

        public void Invoke(string methodName, float time) => invokes.Add((this, methodName, Time.time + time));

        // Unity's messages are found by name whatever their visibility; a missing one is skipped.
        internal void Call(string method)
        {
            for (Type t = this.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null)
                {
                    m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
                    return;
                }
            }
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Vector3 localPosition { get; set; }

        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            get => this.parentTransform;
            set => this.SetParent(value);
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 pos = this.position;
            Quaternion rot = this.rotation;
            this.parentTransform?.children.Remove(this);
            this.parentTransform = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                this.position = pos;
                this.rotation = rot;
            }
        }

        public Vector3 position
        {
            get => this.parent == null ? this.localPosition : this.parent.localToWorldMatrix.MultiplyPoint3x4(this.localPosition);
            set => this.localPosition = this.parent == null ? value : this.parent.worldToLocalMatrix.MultiplyPoint3x4(value);
        }

        public Quaternion rotation
        {
            get => this.parent == null ? this.localRotation : this.parent.rotation * this.localRotation;
            set => this.localRotation = this.parent == null ? value : Quaternion.Inverse(this.parent.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => this.rotation.eulerAngles;
            set => this.rotation = Quaternion.Euler(value);
        }

        public Vector3 forward
        {
            get => this.rotation * Vector3.forward;
            set => this.rotation = Quaternion.LookRotation(value);
        }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 local = Matrix4x4.TRS(this.localPosition, this.localRotation, this.localScale);
                return this.parent == null ? local : this.parent.localToWorldMatrix * local;
            }
        }

        public Matrix4x4 worldToLocalMatrix => this.localToWorldMatrix.inverse;

        public void Rotate(Vector3 eulers) => this.localRotation = this.localRotation * Quaternion.Euler(eulers);

        public Vector3 TransformDirection(Vector3 direction) => this.rotation * direction;

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t?.children.FirstOrDefault(c => c.name == part);
            }
            return t;
        }

        public IEnumerator GetEnumerator() => this.children.ToList().GetEnumerator();
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class RangeAttribute : Attribute
    {
        /// <summary>
        /// Unity keeps min and max as public fields on the attribute; this stub discards them, as
        /// the tooltip stub discards its text.
        /// </summary>
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute
    {
    }
}
