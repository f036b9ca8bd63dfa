// Stand-in for the Unity engine, the host program, which is not rebuilt: only the types and members
// that src/, example/ and tests/ call, each doing its real work in a few lines. Engine, at the end,
// is the host's player loop that example/ drives: the live objects, the frames, assets and scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

#pragma warning disable 660, 661
namespace UnityEngine {
    public class Object {
        public string name;
        internal bool destroyed;
        internal virtual bool Gone { get { return destroyed; } }

        static bool Alive(Object o) { return (object)o != null && !o.Gone; }
        // A destroyed object compares equal to null and is false, as in Unity.
        public static implicit operator bool(Object o) { return Alive(o); }
        public static bool operator ==(Object a, Object b) { return Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true; }
        public static bool operator !=(Object a, Object b) { return !(a == b); }

        /// <summary>
        /// Only GameObjects can be instantiated in this stub, and a component fails the cast. Unity
        /// instead copies the component's whole object and returns the copied component.
        /// </summary>
        public static Object Instantiate(Object original) { return Engine.Copy((GameObject)original, null, Quaternion.identity); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Copy((GameObject)original, position, rotation); }
        public static void Destroy(Object o) { Engine.doomed.Add(o); }
        /// <summary>
        /// A component fails the cast in this stub, whereas Unity keeps the component's GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(Object o) { ((GameObject)o).kept = true; }
        public static T[] FindObjectsOfType<T>() where T : Object { return Engine.Live().SelectMany(g => g.components).OfType<T>().ToArray(); }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class GameObject : Object {
        internal List<Component> components = new List<Component>();
        internal bool active = true, kept, asset = Engine.building;
        public string tag;
        public Transform transform { get; private set; }

        public GameObject(string name) {
            this.name = name;
            transform = (Transform)Attach(typeof(Transform));
            if (!asset) Engine.roots.Add(transform);
        }

        internal Component Attach(Type type) {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            return c;
        }
        public T AddComponent<T>() where T : Component {
            var c = Attach(typeof(T));
            if (!asset) Engine.Call(c, "Awake");
            return (T)c;
        }
        public T GetComponent<T>() where T : Component { return components.OfType<T>().FirstOrDefault(); }
        public bool activeSelf { get { return active; } }
        internal bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        /// <summary>
        /// Only the flag changes and no OnEnable or OnDisable is sent, unlike Unity.
        /// </summary>
        public void SetActive(bool value) { active = value; }

        public void SendMessage(string method, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
            bool received = false;
            foreach (var c in components.ToList()) received |= Engine.Call(c, method);
            if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + method + " has no receiver!");
        }
        /// <summary>
        /// This stub matches the name only, whereas Unity also reads a name containing slashes as a
        /// path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) { return Engine.Live().FirstOrDefault(g => g.name == name); }
        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) { return Engine.Live().FirstOrDefault(g => g.tag == tag); }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        internal override bool Gone { get { return destroyed || gameObject.destroyed; } }
        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
        public void SendMessage(string method) { gameObject.SendMessage(method); }
    }

    public class MonoBehaviour : Component {
        internal bool started;
        public void StartCoroutine(string method) {
            var routine = new Engine.Routine { owner = this, steps = (IEnumerator)GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(this, null) };
            if (routine.Step()) Engine.routines.Add(routine);
        }
    }

    public class WaitForSeconds {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Transform : Component {
        internal Transform parent;
        internal List<Transform> children = new List<Transform>();
        /// <summary>
        /// Position is a plain field kept per object, so moving a parent leaves its children in
        /// place, unlike Unity's world position.
        /// </summary>
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        /// <summary>
        /// Local and world rotation are one value here, whereas Unity combines the local rotation
        /// with the parents' rotations.
        /// </summary>
        public Quaternion localRotation { get { return rotation; } set { rotation = value; } }

        internal List<Transform> Siblings { get { return parent != null ? parent.children : gameObject.asset ? new List<Transform>() : Engine.roots; } }
        public Transform FindChild(string name) { return children.FirstOrDefault(c => c.gameObject.name == name); }
        public void SetParent(Transform p) { Siblings.Remove(this); parent = p; Siblings.Add(this); }
        public void SetSiblingIndex(int index) { var s = Siblings; s.Remove(this); s.Insert(index, this); }
    }

    public struct Vector2 {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
    }

    public struct Vector3 {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 left { get { return new Vector3(-1, 0); } }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
        public Vector3 normalized { get { return magnitude > 0 ? this * (1 / magnitude) : this; } }
        public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y); }
        public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z); }
    }

    // Rotations hand on to System.Numerics, whose yaw-pitch-roll order is Unity's Z, X, then Y.
    public struct Quaternion {
        System.Numerics.Quaternion q;
        public static Quaternion identity { get { return new Quaternion { q = System.Numerics.Quaternion.Identity }; } }
        public static Quaternion Euler(float x, float y, float z) {
            const float rad = (float)Math.PI / 180;
            return new Quaternion { q = System.Numerics.Quaternion.CreateFromYawPitchRoll(y * rad, x * rad, z * rad) };
        }
        public static Vector3 operator *(Quaternion r, Vector3 v) {
            var p = System.Numerics.Vector3.Transform(new System.Numerics.Vector3(v.x, v.y, v.z), r.q);
            return new Vector3(p.X, p.Y, p.Z);
        }
    }

    public class Rigidbody2D : Component {
        public Vector2 position { get { return transform.position; } }
        /// <summary>
        /// The move takes effect at once here; Unity applies MovePosition at the next physics step.
        /// </summary>
        public void MovePosition(Vector2 p) { transform.position = new Vector3(p.x, p.y, transform.position.z); }
    }

    public class Animator : Component {
        public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public readonly HashSet<string> triggers = new HashSet<string>();
        public void SetBool(string name, bool value) { bools[name] = value; }
        /// <summary>
        /// A trigger stays set for good here, whereas Unity resets it when a transition consumes
        /// it.
        /// </summary>
        public void SetTrigger(string name) { triggers.Add(name); }
    }

    public class AudioClip : Object { }
    public class Sprite : Object { }
    public class GUIText : Component { public string text; }

    public class AudioSource : Component {
        public AudioClip clip;
        public bool isPlaying;
        /// <summary>
        /// No sound plays, and nothing here turns isPlaying false, whereas Unity clears it when the
        /// clip ends.
        /// </summary>
        public void Play() { isPlaying = true; }
    }

    public static class Time { public static float deltaTime; }

    public enum KeyCode { F }

    public static class Input {
        internal static HashSet<string> held = new HashSet<string>(), down = new HashSet<string>();
        public static bool GetKey(string name) { return held.Contains(name); }
        public static bool GetKey(KeyCode key) { return GetKey(key.ToString().ToLower()); }
        /// <summary>
        /// Only keys named up, down, left and right feed the axes, and any axis other than
        /// Horizontal reads up and down. Unity looks the axis up in its input settings.
        /// </summary>
        public static float GetAxisRaw(string axis) { return axis == "Horizontal" ? Axis("right", "left") : Axis("up", "down"); }
        static float Axis(string plus, string minus) { return (GetKey(plus) ? 1 : 0) - (GetKey(minus) ? 1 : 0); }
        public static bool GetButtonDown(string button) { return down.Contains(button); }
    }

    public static class Random {
        static System.Random random = new System.Random();
        // Excludes the upper bound, as Unity's integer Range does.
        public static int Range(int min, int max) { return random.Next(min, max); }
    }

    public static class Debug {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
    }

    public static class Resources {
        public static Object Load(string path) { Object asset; Engine.assets.TryGetValue(path, out asset); return asset; }
        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
    }

    public static class Application {
        public static string loadedLevelName { get; internal set; }
        // The first scene loads at once, before the first frame; as in Unity, a later load completes
        // at the start of the next frame, and until then the old scene stays.
        public static void LoadLevel(string name) {
            Engine.loading = name;
            if (loadedLevelName == null) Engine.Load();
        }
        public static void Quit() { Engine.quit = true; }
    }

    /// <summary>The player loop of the host, which example/ drives and tests reach through it.</summary>
    public static class Engine {
        internal static List<Transform> roots = new List<Transform>();
        internal static List<Object> doomed = new List<Object>();
        internal static List<Routine> routines = new List<Routine>();
        internal static Dictionary<string, Object> assets = new Dictionary<string, Object>();
        internal static bool building;
        internal static string loading;
        static HashSet<string> pressed = new HashSet<string>();
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static bool quit;

        internal class Routine {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public float wait;
            public bool Step() {
                if (!steps.MoveNext()) return false;
                var w = steps.Current as WaitForSeconds;
                wait = w != null ? w.seconds : 0;
                return true;
            }
        }

        /// <summary>Registers a prefab for Resources.Load; what build creates is never awake nor updated.</summary>
        public static void Asset(string path, Func<Object> build) {
            building = true;
            assets[path] = build();
            building = false;
        }

        public static void Hold(string key) { Input.held.Add(key.ToLower()); }
        public static void Release(string key) { Input.held.Remove(key.ToLower()); }
        // Down on the next frame only.
        public static void Press(string button) { pressed.Add(button); }

        /// <summary>The active live objects in hierarchy order.</summary>
        public static IEnumerable<GameObject> Live() { return Tree(roots); }
        static IEnumerable<GameObject> Tree(List<Transform> level) {
            foreach (var t in level.ToList().Where(t => t.gameObject.active)) {
                yield return t.gameObject;
                foreach (var g in Tree(t.children)) yield return g;
            }
        }

        /// <summary>One frame: a pending scene load, Start once before the first Update, Update, coroutines, then the destroyed objects go.</summary>
        public static void Frame(float deltaTime) {
            Time.deltaTime = deltaTime;
            if (loading != null) Load();
            Input.down = pressed;
            pressed = new HashSet<string>();
            var behaviours = Live().SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
            foreach (var b in behaviours.Where(b => !b.started)) if (Runs(b)) { b.started = true; Call(b, "Start"); }
            foreach (var b in behaviours.Where(b => b.started)) if (Runs(b)) Call(b, "Update");
            foreach (var r in routines.ToList()) if (!r.owner || ((r.wait -= deltaTime) <= 0 && !r.Step())) routines.Remove(r);
            foreach (var o in doomed.ToList()) {
                var c = o as Component;
                if (c != null) { c.destroyed = true; c.gameObject.components.Remove(c); }
                else Remove((GameObject)o);
            }
            doomed.Clear();
        }
        static bool Runs(MonoBehaviour b) { return b && b.gameObject.activeInHierarchy && !doomed.Contains(b) && !doomed.Contains(b.gameObject); }

        /// <summary>All but the kept objects go, the named scene is built, then every object hears OnLevelWasLoaded.</summary>
        internal static void Load() {
            var name = loading;
            loading = null;
            foreach (var t in roots.ToList()) if (!t.gameObject.kept) Remove(t.gameObject);
            Application.loadedLevelName = name;
            scenes[name]();
            // The level index is the scene's place among the registered names, whereas Unity
            // passes the build index.
            var level = scenes.Keys.ToList().IndexOf(name);
            foreach (var c in Live().SelectMany(g => g.components).ToList()) Call(c, "OnLevelWasLoaded", level);
        }

        internal static void Remove(GameObject g) {
            g.transform.Siblings.Remove(g.transform);
            Mark(g);
        }
        static void Mark(GameObject g) {
            g.destroyed = true;
            foreach (var t in g.transform.children) Mark(t.gameObject);
        }

        /// <summary>Calls a message method, public or not; an exception is logged and the frame goes on.</summary>
        internal static bool Call(Component c, string method, params object[] args) {
            var types = Type.GetTypeArray(args);
            for (var t = c.GetType(); t != null; t = t.BaseType) {
                var m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, types, null);
                if (m == null) continue;
                try { m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null); }
                catch (Exception e) { Debug.LogError(e); }
                return true;
            }
            return false;
        }

        /// <summary>Copies an object with its children and components: public fields copied, references into the copied tree pointed at the copies.</summary>
        internal static GameObject Copy(GameObject original, Vector3? position, Quaternion rotation) {
            var map = new Dictionary<Object, Object>();
            var copy = Clone(original, null, map);
            // Only public, writable fields are copied. Unity's Instantiate also copies private
            // fields marked SerializeField, which here keep their defaults.
            foreach (var pair in map.Where(p => p.Key is Component))
                foreach (var f in pair.Key.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public).Where(f => !f.IsInitOnly)) {
                    var value = f.GetValue(pair.Key);
                    var o = value as Object;
                    f.SetValue(pair.Value, (object)o != null && map.ContainsKey(o) ? map[o] : value);
                }
            copy.name += "(Clone)";
            if (position.HasValue) { copy.transform.position = position.Value; copy.transform.rotation = rotation; }
            foreach (var c in map.Values.OfType<MonoBehaviour>()) Call(c, "Awake");
            return copy;
        }
        static GameObject Clone(GameObject g, Transform parent, Dictionary<Object, Object> map) {
            var copy = new GameObject(g.name) { tag = g.tag, active = g.active };
            if (parent != null) copy.transform.SetParent(parent);
            map[g] = copy;
            foreach (var c in g.components) map[c] = c is Transform ? copy.transform : copy.Attach(c.GetType());
            foreach (var t in g.transform.children) Clone(t.gameObject, copy.transform, map);
            return copy;
        }
    }
}

namespace UnityEngine.UI {
    public class Text : Component { public string text; }
    public class Slider : Component { public float value; }
    public class Image : Component { public Sprite sprite; }
}
