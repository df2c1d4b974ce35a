// Stand-in for Unity's engine (UnityEngine, UnityEngine.AddressableAssets, UnityEngine.Networking and
// the namespaces the mod names): objects with components and children, plain vector maths, the
// renderer components the mod recolours (they hold values and draw nothing), coroutines that run
// to the end at once, an asset bundle read from a zip file, and Addressables that load an asset by
// key, the same object for the same key, a prefab key giving a GameObject with the components the
// mod looks up (RoR2.AssetFactory builds them).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public string name { get; set; }

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

        /// <summary>
        /// Marks the object and its own components destroyed at once and detaches it, but leaves
        /// its children unmarked; Unity waits until the end of the frame and destroys the whole
        /// hierarchy.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (ReferenceEquals(obj, null)) return;
            obj.destroyed = true;
            if (obj is GameObject go)
            {
                go.transform.parent = null;
                foreach (Component c in go.components) c.destroyed = true;
            }
        }

        public static T Instantiate<T>(T original) where T : Object => (T)original.CloneObject();

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Instantiate(original);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        internal virtual Object CloneObject() => (Object)MemberwiseClone();

        public override string ToString() => $"{name} ({GetType().FullName})";
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type);
    }

    public class Sprite : Object
    {
        public byte[] bytes;
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new();
        public void SetColor(string property, Color color) => colors[property] = color;
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new();

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren(typeof(T)).Cast<T>().ToArray();

        public Component[] GetComponentsInChildren(Type type)
        {
            var found = new List<Component>(components.Where(c => type.IsInstanceOfType(c) && !c.destroyed));
            foreach (Transform child in transform.children) found.AddRange(child.gameObject.GetComponentsInChildren(type));
            return found.ToArray();
        }

        internal override Object CloneObject()
        {
            // The copy keeps the original's name, where Unity appends (Clone); components are
            // shallow copies that share reference fields such as a renderer's material, and
            // children are copied by recursion and reattached.
            var copy = new GameObject(name);
            copy.components.Clear();
            foreach (Component c in components)
            {
                var cc = (Component)c.CloneComponent();
                cc.gameObject = copy;
                copy.components.Add(cc);
            }
            foreach (Transform child in transform.children)
            {
                var childCopy = (GameObject)child.gameObject.CloneObject();
                childCopy.transform.parent = copy.transform;
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public new string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public bool TryGetComponent<T>(out T component) => gameObject.TryGetComponent(out component);
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        internal virtual Object CloneComponent() => (Object)MemberwiseClone();
        public override string ToString() => $"{gameObject?.name} ({GetType().FullName})";
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs the coroutine to its end at once; a wait only passes game time.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            while (routine.MoveNext())
            {
                if (routine.Current is WaitForSeconds wait) Time.time += wait.seconds;
            }
            return new Coroutine();
        }

        /// <summary>Calls the named method after the given delay; the stand-in calls it at once.</summary>
        public void Invoke(string methodName, float time) =>
            GetType().GetMethod(methodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)?.Invoke(this, null);
    }

    public class Coroutine { }

    public class WaitForSeconds
    {
        public readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class Transform : Component
    {
        internal List<Transform> children = new();
        internal Transform parentTransform;

        internal override Object CloneComponent()
        {
            var copy = (Transform)base.CloneComponent();
            copy.children = new();
            copy.parentTransform = null;
            return copy;
        }

        /// <summary>
        /// Position and rotation are plain world values, so moving a parent leaves its children
        /// where they are, unlike Unity.
        /// </summary>
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        /// <summary>
        /// Matches only a direct child's exact name; Unity also accepts a slash-separated path to
        /// deeper descendants.
        /// </summary>
        public Transform Find(string n) => children.FirstOrDefault(c => c.gameObject.name == n);
    }

    public class Renderer : Component
    {
        /// <summary>
        /// A plain field, so reading it always gives the same Material, and a cloned object shares
        /// it with the original; Unity's material getter makes a per-renderer copy on first use.
        /// </summary>
        public Material material = new Material();
    }

    public class MeshRenderer : Renderer { }
    public class ParticleSystemRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        public Color startColor;
        public Color endColor;
        public float widthMultiplier = 1f;
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
        public float colorTemperature = 6570f;
        public bool useColorTemperature;
    }

    public class ParticleSystem : Component
    {
        internal MinMaxCurve startSize = new MinMaxCurve(1f);
        internal MinMaxGradient startColor = new MinMaxGradient(Color.white);
        internal bool trailsEnabled;
        internal MinMaxGradient trailColor = new MinMaxGradient(Color.white);

        public MainModule main => new MainModule { system = this };
        public TrailModule trails => new TrailModule { system = this };

        public struct MainModule
        {
            internal ParticleSystem system;
            public MinMaxCurve startSize { get => system.startSize; set => system.startSize = value; }
            public MinMaxGradient startColor { get => system.startColor; set => system.startColor = value; }
        }

        public struct TrailModule
        {
            internal ParticleSystem system;
            public bool enabled { get => system.trailsEnabled; set => system.trailsEnabled = value; }
            public MinMaxGradient colorOverLifetime { get => system.trailColor; set => system.trailColor = value; }
        }

        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) => this.constant = constant;
        }

        public struct MinMaxGradient
        {
            public Color color;
            public Gradient gradient;
            public MinMaxGradient(Color color) { this.color = color; gradient = null; }
            public MinMaxGradient(Gradient gradient) { color = default; this.gradient = gradient; }
        }
    }

    public struct GradientColorKey { public Color color; public float time; }
    public struct GradientAlphaKey { public float alpha; public float time; }

    public class Gradient
    {
        public GradientColorKey[] colorKeys = Array.Empty<GradientColorKey>();
        public GradientAlphaKey[] alphaKeys = Array.Empty<GradientAlphaKey>();

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }
    }

    public class AssetBundle : Object
    {
        readonly Dictionary<string, byte[]> assets = new(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, Object> loaded = new(StringComparer.OrdinalIgnoreCase);

        /// <summary>Opens a bundle file, a zip archive whose entries are the assets by path; null when it can't be read.</summary>
        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path)) { Debug.LogError($"Unable to open archive file: {path}"); return null; }
            var bundle = new AssetBundle { name = Path.GetFileName(path) };
            using ZipArchive zip = ZipFile.OpenRead(path);
            foreach (ZipArchiveEntry entry in zip.Entries)
            {
                using var ms = new MemoryStream();
                using (Stream s = entry.Open()) s.CopyTo(ms);
                bundle.assets[entry.FullName] = ms.ToArray();
            }
            return bundle;
        }

        public T LoadAsset<T>(string name) where T : Object, new()
        {
            // Keys must be whole entry paths, ignoring case; Unity also finds an asset by its bare
            // name. Only a Sprite receives the entry's bytes, and any other type comes back empty.
            if (loaded.TryGetValue(name, out Object obj)) return obj as T;
            if (!assets.TryGetValue(name, out byte[] bytes)) return null;
            var asset = new T { name = Path.GetFileNameWithoutExtension(name) };
            if (asset is Sprite sprite) sprite.bytes = bytes;
            loaded[name] = asset;
            return asset;
        }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public float magnitude => MathF.Sqrt(x * x + y * y);
        public Vector2 normalized => magnitude > 1e-5f ? new Vector2(x / magnitude, y / magnitude) : default;
    }

    public struct Vector3 : IEquatable<Vector3>
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);

        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

        public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public bool Equals(Vector3 other) => this == other;
        public override bool Equals(object obj) => obj is Vector3 v && this == v;
        public override int GetHashCode() => HashCode.Combine(x, y, z);
        public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            Vector3 n = axis.normalized;
            float half = angle * Mathf.Deg2Rad / 2f;
            float s = MathF.Sin(half);
            return new Quaternion(n.x * s, n.y * s, n.z * s, MathF.Cos(half));
        }

        public static Quaternion Euler(float x, float y, float z) =>
            AngleAxis(y, Vector3.up) * AngleAxis(x, new Vector3(1, 0, 0)) * AngleAxis(z, Vector3.forward);

        public static Quaternion LookRotation(Vector3 forward)
        {
            Vector3 f = forward.normalized;
            float yaw = MathF.Atan2(f.x, f.z) * Mathf.Rad2Deg;
            float pitch = -MathF.Asin(Math.Clamp(f.y, -1f, 1f)) * Mathf.Rad2Deg;
            return Euler(pitch, yaw, 0f);
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var u = new Vector3(q.x, q.y, q.z);
            Vector3 t = 2f * Vector3.Cross(u, v);
            return v + q.w * t + Vector3.Cross(u, t);
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color red => new Color(1, 0, 0);
        public static Color yellow => new Color(1, 0.92f, 0.016f);
        public static Color white => new Color(1, 1, 1);
        public static Color magenta => new Color(1, 0, 1);
        public static Color cyan => new Color(0, 1, 1);
        public override string ToString() => $"RGBA({r:0.000}, {g:0.000}, {b:0.000}, {a:0.000})";
    }

    public static class Mathf
    {
        public const float Epsilon = float.Epsilon;
        public const float Deg2Rad = MathF.PI / 180f;
        public const float Rad2Deg = 180f / MathF.PI;
        public static float Min(float a, float b) => Math.Min(a, b);
        public static float Abs(float f) => Math.Abs(f);
        public static int CeilToInt(float f) => (int)Math.Ceiling(f);
        public static float MoveTowards(float current, float target, float maxDelta) =>
            Math.Abs(target - current) <= maxDelta ? target : current + Math.Sign(target - current) * maxDelta;
    }

    public static class Random
    {
        /// <summary>
        /// The fixed seed makes every run draw the same numbers, unlike Unity, which seeds from the
        /// clock at start-up.
        /// </summary>
        static readonly System.Random rng = new System.Random(1);
        public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
        public static float value => (float)rng.NextDouble();

        public static Vector2 insideUnitCircle
        {
            get
            {
                float angle = Range(0f, 2f * MathF.PI), radius = MathF.Sqrt(value);
                return new Vector2(MathF.Cos(angle) * radius, MathF.Sin(angle) * radius);
            }
        }

        /// <summary>
        /// Normalising a point drawn from a cube favours the corner directions, so results are not
        /// uniform over the sphere as Unity's are.
        /// </summary>
        public static Vector3 onUnitSphere => new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)).normalized;
    }

    public static class Time
    {
        public static float fixedDeltaTime = 0.02f;
        /// <summary>
        /// Advances only when a coroutine yields a WaitForSeconds and nothing ticks it each frame,
        /// whereas Unity's is read-only and set by the engine.
        /// </summary>
        public static float time;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }
}

namespace UnityEngine.AddressableAssets
{
    using UnityEngine.ResourceManagement.AsyncOperations;

    public static class Addressables
    {
        static readonly Dictionary<string, object> loaded = new();

        /// <summary>The same key gives the same object each time; a key the game lacks gives null.</summary>
        public static AsyncOperationHandle<T> LoadAssetAsync<T>(object key)
        {
            string k = key.ToString();
            if (!loaded.TryGetValue(k, out object asset)) loaded[k] = asset = RoR2.AssetFactory.Create(k, typeof(T));
            return new AsyncOperationHandle<T>((T)asset);
        }
    }
}

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public struct AsyncOperationHandle<T>
    {
        readonly T result;
        public AsyncOperationHandle(T result) => this.result = result;
        public T WaitForCompletion() => result;
    }
}

namespace UnityEngine.Networking
{
    public static class NetworkServer
    {
        /// <summary>True on the host, where the stand-in runs.</summary>
        public static bool active = true;
    }

    public class NetworkIdentity : Component { }

}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager { }
}

namespace UnityEngine.PlayerLoop
{
    public struct Initialization { }
}
