// Stands in for the Unity engine's player loop, time, assets, legacy networking and log (Unity is on no registry and cannot run here).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    // The stand-in's own host, not Unity's API: it plays Unity's player loop one frame at a time and clears the
    // scene and every static of the stand-in.
    public static class StandInHost
    {
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup += deltaTime;
            // Graphics.DrawMesh draws for one frame only.
            Graphics.Draws.Clear();
            Component[] components = GameObject.live.Where(g => g.activeInHierarchy).SelectMany(g => g.components).ToArray();
            MonoBehaviour[] behaviours = components.OfType<MonoBehaviour>().Where(b => b.enabled).ToArray();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                behaviour.Call("Start");
            }
            foreach (MonoBehaviour behaviour in behaviours.Where(b => b && b.isActiveAndEnabled))
            {
                behaviour.Call("FixedUpdate");
            }
            foreach (Rigidbody body in components.OfType<Rigidbody>().Where(r => r))
            {
                body.Step(Time.deltaTime);
            }
            foreach (var due in MonoBehaviour.invokes.Where(i => i.time <= Time.time).ToArray())
            {
                MonoBehaviour.invokes.Remove(due);
                if (due.behaviour)
                {
                    due.behaviour.Call(due.method);
                }
            }
        }

        public static void Reset()
        {
            GameObject.live.ToList().ForEach(Object.Destroy);
            MonoBehaviour.invokes.Clear();
            Time.time = Time.deltaTime = Time.realtimeSinceStartup = 0;
            Time.timeScale = 1;
            Shader.Reset();
            RenderSettings.Reset();
            Graphics.Draws.Clear();
            GL.invertCulling = false;
            Network.time = 0;
            Resources.loaded.Clear();
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public static class Application
    {
        // The stand-in is always at run time; it has no editor.
        public static bool isPlaying => true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogWarning(object message) => Console.Error.WriteLine(message);
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        // Placeholders sit in Resources/ beside the running assembly. A GameObject (or a component of one) comes
        // from the text prefab `path.prefab`; any other asset is a blank object when a file `path.*` exists.
        // As in Unity, a path loads the same asset each time, and a missing one gives null.
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(Component).IsAssignableFrom(typeof(T)))
            {
                return Load<GameObject>(path)?.GetComponent<T>();
            }
            string key = typeof(T).Name + ":" + path;
            if (!loaded.TryGetValue(key, out Object asset))
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
                string name = Path.GetFileName(file);
                if (typeof(T) == typeof(GameObject))
                {
                    asset = File.Exists(file + ".prefab") ? Prefab(file + ".prefab", name) : null;
                }
                else if (Directory.Exists(Path.GetDirectoryName(file)) && Directory.EnumerateFiles(Path.GetDirectoryName(file), name + ".*").Any(f => !f.EndsWith(".prefab")))
                {
                    asset = (Object)Activator.CreateInstance(typeof(T), true);
                    asset.name = name;
                }
                loaded[key] = asset;
            }
            return (T)asset;
        }

        // One line an object, `Child/Path: Component, Component`; the root's line is `: Component`. Components are
        // found by type name in every loaded assembly, and each Renderer gets a blank Material of its own.
        private static GameObject Prefab(string file, string name)
        {
            GameObject root = new GameObject(name, false);
            foreach (string[] line in File.ReadAllLines(file).Where(l => l.Contains(':')).Select(l => l.Split(':', 2)))
            {
                Transform t = root.transform;
                foreach (string child in line[0].Split('/', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
                {
                    t = t.Find(child) ?? Child(t, child);
                }
                foreach (string typeName in line[1].Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
                {
                    Type type = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(a => a.GetExportedTypes())
                        .First(x => x.Name == typeName && typeof(Component).IsAssignableFrom(x));
                    if (t.gameObject.AddComponent(type, false) is Renderer renderer)
                    {
                        renderer.sharedMaterial = new Material { name = t.name };
                    }
                }
            }
            return root;
        }

        private static Transform Child(Transform parent, string name)
        {
            Transform child = new GameObject(name, false).transform;
            child.SetParent(parent, false);
            return child;
        }
    }

    public static class Network
    {
        public static double time { get; set; }
    }

    // Legacy networking's stream: a writing stream appends each serialised value, a reading one hands them back in order.
    public class BitStream
    {
        private readonly List<float> values = new List<float>();
        private int next;

        public BitStream(bool isWriting) => this.isWriting = isWriting;

        public bool isWriting { get; }

        public void Serialize(ref float value)
        {
            if (this.isWriting)
            {
                this.values.Add(value);
            }
            else
            {
                value = this.values[this.next++];
            }
        }

        // The stand-in's own: a reading stream over the values that a writing stream took.
        public static BitStream ReadFrom(BitStream written)
        {
            BitStream reading = new BitStream(false);
            reading.values.AddRange(written.values);
            return reading;
        }
    }
}
