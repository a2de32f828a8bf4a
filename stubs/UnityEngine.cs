// Stand-in for the Unity engine, which is not rebuilt here: only the members the game's scripts
// call, and the player loop (Engine) that the host drives in place of the Unity player.
// Nothing is rendered, simulated or played.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
#pragma warning disable 660, 661
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        // As in Unity, a destroyed object equals null.
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || Dead(a) && Dead(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;

        /// <summary>Clones the original's GameObject with its components and children; references inside it point into the clone.</summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            // Awake reaches the clone only with the next RunFrame, unlike Unity, which awakes an
            // active clone inside Instantiate.
            var map = new Dictionary<Object, Object>();
            var clone = Engine.Clone((original as Component).gameObject, parent, map);
            foreach (var pair in map)
                if (pair.Key is Component)
                    foreach (var field in pair.Key.GetType().GetFields())
                    {
                        // Only public fields are copied, unlike Unity, which also copies private
                        // fields marked SerializeField.
                        var value = field.GetValue(pair.Key);
                        field.SetValue(pair.Value, value is Object o && map.TryGetValue(o, out var inClone) ? inClone : value);
                    }
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            return (T)map[original];
        }

        /// <summary>
        /// Only a GameObject can be destroyed here and a component fails the cast, while Unity
        /// removes just that component.
        /// </summary>
        public static void Destroy(Object obj, float t = 0) => Engine.destroys.Add(((GameObject)obj, Time.time + t));

        /// <summary>Live, active objects only.</summary>
        public static T FindObjectOfType<T>() where T : Object =>
            Engine.live.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.live.Add(this);
        }

        /// <summary>
        /// Only sets the flag, and no OnEnable or OnDisable is sent, unlike Unity.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        /// <summary>
        /// The component gets no Awake until the next RunFrame, unlike Unity, which awakes it at
        /// once on an active object.
        /// </summary>
        public T AddComponent<T>() where T : Component, new() => (T)AddComponent(typeof(T));
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        internal Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name => gameObject.name;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(string type) => gameObject.components.FirstOrDefault(c => c.GetType().Name == type);
        public T[] GetComponents<T>() => gameObject.components.OfType<T>().ToArray();

        // The callers ask for inactive children too.
        public T[] GetComponentsInChildren<T>(bool includeInactive) =>
            GetComponents<T>().Concat(transform.children.SelectMany(c => c.GetComponentsInChildren<T>(includeInactive))).ToArray();
    }

    public class Transform : Component
    {
        /// <summary>
        /// A plain value, so children keep their positions when a parent moves, unlike Unity, where
        /// world positions follow the parent.
        /// </summary>
        public Vector3 position;
        public Quaternion rotation;
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Transform parent
        {
            get => parentTransform;
            set { parentTransform?.children.Remove(this); parentTransform = value; value?.children.Add(this); }
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        /// <summary>Runs the routine up to its first yield now, then a step each frame.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = this, routine = routine };
            if (routine.MoveNext())
                Engine.coroutines.Add(coroutine);
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine) => Engine.coroutines.Remove(routine);
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public float sqrMagnitude => x * x + y * y + z * z;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public struct Quaternion { }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1, 1);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) => random.Next(min, max);
        public static float Range(float min, float max) => min + value * (max - min);
        public static float value => (float)random.NextDouble();
    }

    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// This is game time, not wall-clock time as in Unity.
        /// </summary>
        public static float realtimeSinceStartup => time;
    }

    /// <summary>Kept in memory.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> values = new Dictionary<string, int>();
        public static int GetInt(string key) => values.TryGetValue(key, out var value) ? value : 0;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Application
    {
        public static int loadedLevel { get; internal set; }
    }

    public class Rigidbody : Component
    {
        public RigidbodyConstraints constraints;
        public bool useGravity;
    }

    [Flags]
    public enum RigidbodyConstraints { FreezePositionX = 1, FreezePositionY = 2, FreezePositionZ = 4, FreezeRotation = 8 }

    public class Animator : Component
    {
        readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) => parameters[name] = value;
        /// <summary>
        /// The trigger stays set, unlike Unity, where a transition consumes it.
        /// </summary>
        public void SetTrigger(string name) => parameters[name] = true;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var value) && value;
    }

    public class AudioSource : Component
    {
        public void PlayOneShot(AudioClip clip) => Debug.Log("Sound: " + clip.name);
    }

    public class AudioClip : Object { }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class HideInInspector : Attribute { }

    /// <summary>The player loop, run by the host one frame a call.</summary>
    public static class Engine
    {
        public static float frameTime = 0.02f;
        internal static readonly List<GameObject> live = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(GameObject target, float time)> destroys = new List<(GameObject, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Takes the component's GameObject and its children out of the scene: a prefab, which gets no messages.</summary>
        public static T Asset<T>(T component) where T : Component
        {
            foreach (var t in component.GetComponentsInChildren<Transform>(true))
                live.Remove(t.gameObject);
            return component;
        }

        /// <summary>Awake on what is new, Start before the first Update, Update, coroutines, then the due Destroys.</summary>
        public static void RunFrame()
        {
            // Only Awake, Start and Update are sent, with no OnEnable, FixedUpdate or LateUpdate
            // as Unity has.
            var behaviours = live.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (var b in behaviours)
                if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
            foreach (var b in behaviours)
                if (!b.started && !b.destroyed) { b.started = true; Send(b, "Start"); }
            foreach (var b in behaviours)
                if (!b.destroyed) Send(b, "Update");
            // Each coroutine steps once a frame whatever it yields, unlike Unity, which honours
            // WaitForSeconds and other yield instructions.
            foreach (var c in coroutines.ToList())
                if (coroutines.Contains(c) && (c.owner.destroyed || !c.routine.MoveNext()))
                    coroutines.Remove(c);
            Time.time += frameTime;
            foreach (var d in destroys.Where(d => d.time <= Time.time).ToList())
            {
                destroys.Remove(d);
                Kill(d.target);
            }
        }

        internal static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name);
            clone.SetActive(source.activeSelf);
            clone.transform.parent = parent;
            map[source] = clone;
            foreach (var c in source.components)
                map[c] = c is Transform ? clone.transform : clone.AddComponent(c.GetType());
            foreach (var child in source.transform.children)
                Clone(child.gameObject, clone.transform, map);
            return clone;
        }

        /// <summary>Ends the live scene.</summary>
        internal static void Unload()
        {
            // Objects are only marked destroyed and get no OnDestroy, unlike Unity when a scene
            // unloads.
            foreach (var g in live)
                g.components.Append<Object>(g).ToList().ForEach(o => o.destroyed = true);
            live.Clear();
            coroutines.Clear();
            destroys.Clear();
        }

        static void Kill(GameObject g)
        {
            if (g.destroyed)
                return;
            foreach (var child in g.transform.children.ToList())
                Kill(child.gameObject);
            foreach (var b in g.components.OfType<MonoBehaviour>().Where(b => b.awoken))
                Send(b, "OnDestroy");
            g.components.Append<Object>(g).ToList().ForEach(o => o.destroyed = true);
            g.transform.parent = null;
            live.Remove(g);
        }

        // Messages are found by name, private ones and those of base classes too.
        static void Send(MonoBehaviour b, string message)
        {
            var key = (b.GetType(), message);
            if (!messages.TryGetValue(key, out var method))
                for (var t = key.Item1; t != null && method == null; t = t.BaseType)
                    messages[key] = method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            method?.Invoke(b, null);
        }
    }
}
