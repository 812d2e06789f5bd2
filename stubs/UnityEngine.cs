// Stand-in for the Unity engine: only the members that the game's scripts call, with the scene,
// lifecycle, coroutine and frame rules they rely on, and EngineLoop for the example host that plays
// the engine's part. It renders nothing and simulates no physics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !(o is null) && !o.destroyed; }
        public override bool Equals(object o) { return base.Equals(o); }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target is Component c ? c.gameObject : (GameObject)target;
            while (go.transform.parent != null) go = go.transform.parent.gameObject;
            go.keep = true;
        }
        /// <summary>
        /// Unity destroys at the end of the frame and sends OnDisable and OnDestroy. This marks the
        /// object destroyed at once and calls nothing. A GameObject destroyed this way keeps its
        /// children and components and stays among the roots.
        /// </summary>
        public static void Destroy(Object target)
        {
            if (target is Component c) c.gameObject.components.Remove(c);
            target.destroyed = true;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keep;
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }
        public GameObject gameObject { get { return this; } }
        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            EngineLoop.roots.Add(this);
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
            if (!EngineLoop.building) Refresh();
        }

        internal void Refresh()
        {
            foreach (var m in GetComponents<MonoBehaviour>()) m.Sync(activeInHierarchy);
            foreach (var child in transform.children.ToArray()) child.gameObject.Refresh();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T();
            c.gameObject = this;
            components.Add(c);
            if (!EngineLoop.building && c is MonoBehaviour m) m.Sync(activeInHierarchy);
            return c;
        }
        public T GetComponent<T>() where T : Component { return components.OfType<T>().FirstOrDefault(); }
        public T[] GetComponents<T>() where T : Component { return components.OfType<T>().ToArray(); }

        // Calls the named method on each of the object's scripts, whatever its access.
        public void SendMessage(string methodName, object value = null)
        {
            // A message with no receiver is silently dropped here, whereas Unity's default option
            // logs an error.
            foreach (var m in GetComponents<MonoBehaviour>()) m.Call(methodName, value);
        }

        internal void Destroy()
        {
            foreach (var m in GetComponents<MonoBehaviour>()) m.Sync(false);
            foreach (var m in GetComponents<MonoBehaviour>()) if (m.awoken) m.Call("OnDestroy");
            foreach (var c in components) c.destroyed = true;
            destroyed = true;
            foreach (var child in transform.children) child.gameObject.Destroy();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field here, so changing it calls no OnEnable or OnDisable, unlike Unity's
        /// enabled property. The stub reads it only when an object's active state is synced.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal bool awoken, started, on;
        readonly List<Routine> routines = new List<Routine>();

        internal bool live { get { return on && !destroyed; } }

        internal void Sync(bool active)
        {
            active = active && enabled && !destroyed;
            if (active && !awoken) { awoken = true; Call("Awake"); }
            if (active == on) return;
            on = active;
            if (!active) routines.Clear();
            Call(active ? "OnEnable" : "OnDisable");
        }

        // Finds a message by name whatever its access, as the engine does.
        internal void Call(string message, object value = null)
        {
            var key = (GetType(), message);
            if (!messages.TryGetValue(key, out var method))
            {
                for (var t = GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == message && x.GetParameters().Length <= 1);
                messages[key] = method;
            }
            if (method == null) return;
            try { method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value }); }
            catch (TargetInvocationException e) { Debug.Log(e.InnerException.GetType().Name + " in " + GetType().Name + "." + message + ": " + e.InnerException.Message); }
        }

        /// <summary>
        /// Returns nothing here, whereas Unity returns a Coroutine.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            var r = new Routine { body = routine };
            if (r.Advance()) routines.Add(r);
        }
        public void StopCoroutine(IEnumerator routine) { routines.RemoveAll(r => r.body == routine); }

        internal void StepRoutines()
        {
            foreach (var r in routines.ToArray())
                if (live && routines.Contains(r) && r.Due() && !r.Advance()) routines.Remove(r);
        }

        class Routine
        {
            public IEnumerator body;
            float wait;
            int frame;
            bool endOfFrame;

            public bool Advance()
            {
                if (!body.MoveNext()) return false;
                frame = Time.frameCount;
                // Any yielded value other than WaitForSeconds or WaitForEndOfFrame, an IEnumerator
                // included, only waits one frame. Unity runs a yielded IEnumerator as a nested
                // coroutine and waits for it.
                wait = body.Current is WaitForSeconds w ? w.seconds : 0;
                endOfFrame = body.Current is WaitForEndOfFrame;
                return true;
            }

            public bool Due()
            {
                if (frame == Time.frameCount && !endOfFrame) return false;
                if (wait <= 0) return true;
                wait -= Time.deltaTime;
                return wait <= 1e-4f;
            }
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame { }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform _parent;
        public Vector3 localPosition;
        public Quaternion localRotation;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return _parent; }
            // Setting the parent keeps localPosition, so the world position moves with the new
            // parent, whereas Unity's parent setter keeps the world position.
            set
            {
                if (_parent != null) _parent.children.Remove(this); else EngineLoop.roots.Remove(gameObject);
                _parent = value;
                if (value != null) value.children.Add(this); else EngineLoop.roots.Add(gameObject);
            }
        }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        // A child's position is its parent's plus its own local one.
        public Vector3 position
        {
            // Parent rotation and scale are ignored here, unlike Unity.
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public void LookAt(Transform target)
        {
            var d = target.position - position;
            float yaw = (float)(Math.Atan2(d.x, d.z) * 180 / Math.PI);
            float pitch = (float)(-Math.Atan2(d.y, Math.Sqrt(d.x * d.x + d.z * d.z)) * 180 / Math.PI);
            localRotation = Quaternion.Euler(pitch, yaw, 0);
        }
        public void Rotate(Vector3 eulers) { localRotation = Quaternion.Euler(localRotation.eulerAngles + eulers); }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float k) { return new Vector3(a.x * k, a.y * k, a.z * k); }
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", x, y, z);
        }
    }

    // Kept as Euler angles in degrees, each in [0, 360).
    public struct Quaternion
    {
        public Vector3 eulerAngles;
        public static Quaternion Euler(Vector3 e) { return Euler(e.x, e.y, e.z); }
        public static Quaternion Euler(float x, float y, float z)
        {
            Func<float, float> wrap = a => (a % 360 + 360) % 360;
            return new Quaternion { eulerAngles = new Vector3(wrap(x), wrap(y), wrap(z)) };
        }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public RigidbodyConstraints constraints;
    }

    public enum RigidbodyConstraints { None = 0, FreezeAll = 126 }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider { }

    public class Collision
    {
        public GameObject gameObject { get; }
        public Collision(GameObject other) { gameObject = other; }
    }

    public class Canvas : Behaviour { }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public enum KeyCode { None, Escape }

    public static class Input
    {
        internal static KeyCode down;
        public static bool GetKeyDown(KeyCode key) { return key == down; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public static class Mathf
    {
        public static int FloorToInt(float f) { return (int)Math.Floor(f); }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) { return random.Next(min, max); }
    }

    public static class Application
    {
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
        public static void Quit() { EngineLoop.quit = true; }
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// Jumps from 0 to 1 when the load finishes, without the intermediate values Unity reports.
        /// </summary>
        public float progress { get { return isDone ? 1 : 0; } }
    }

    public static class Resources
    {
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
    }

    // Saved in a file in the working directory, so that progress survives a restart.
    public static class PlayerPrefs
    {
        public const string file = "PlayerPrefs.txt";

        static Dictionary<string, int> Read()
        {
            return File.Exists(file)
                ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
                : new Dictionary<string, int>();
        }
        public static int GetInt(string key) { return Read().TryGetValue(key, out var v) ? v : 0; }
        public static void SetInt(string key, int value)
        {
            var prefs = Read();
            prefs[key] = value;
            File.WriteAllLines(file, prefs.Select(p => p.Key + "=" + p.Value));
        }
    }

    // For the host: the build's scenes, and one frame at a time.
    public static class EngineLoop
    {
        public static (string name, Action build)[] Scenes;
        public static bool quit;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static bool building;
        internal static string activeScene;
        internal static int pending = -1;
        internal static AsyncOperation loading;
        static KeyCode nextKey;

        public static void Press(KeyCode key) { nextKey = key; }

        public static GameObject Find(string name)
        {
            Func<Transform, Transform> find = null;
            find = t => t.name == name ? t : t.children.Select(find).FirstOrDefault(x => x != null);
            return roots.ToArray().Select(r => find(r.transform)).FirstOrDefault(x => x != null)?.gameObject;
        }

        static IEnumerable<MonoBehaviour> Behaviours(Transform t)
        {
            return t.gameObject.GetComponents<MonoBehaviour>().Concat(t.children.ToArray().SelectMany(Behaviours));
        }

        // Starts, Updates, coroutines, then a pending scene load.
        public static void Frame(float seconds)
        {
            Time.frameCount++;
            Time.deltaTime = seconds * Time.timeScale;
            Input.down = nextKey;
            nextKey = KeyCode.None;
            var all = roots.ToArray().SelectMany(r => Behaviours(r.transform)).ToArray();
            foreach (var m in all)
                if (m.live && !m.started) { m.started = true; m.Call("Start"); }
            foreach (var m in all)
                if (m.live && m.started) m.Call("Update");
            foreach (var m in all) m.StepRoutines();
            Input.down = KeyCode.None;
            if (pending >= 0) Load();
        }

        static void Load()
        {
            var scene = Scenes[pending];
            pending = -1;
            foreach (var root in roots.Where(r => !r.keep).ToArray()) { root.Destroy(); roots.Remove(root); }
            var kept = roots.ToArray();
            activeScene = scene.name;
            building = true;
            try { scene.build(); } finally { building = false; }
            foreach (var root in roots.Except(kept).ToArray()) root.Refresh();
            if (loading != null) loading.isDone = true;
            loading = null;
        }

        // Ends the game: every object is destroyed and the engine's state is as at a new start.
        public static void Reset()
        {
            foreach (var root in roots.ToArray()) root.Destroy();
            roots.Clear();
            pending = -1;
            loading = null;
            activeScene = null;
            quit = false;
            Time.timeScale = 1;
            AudioListener.volume = 1;
        }
    }

    namespace SceneManagement
    {
        public struct Scene
        {
            public string name { get; internal set; }
        }

        public static class SceneManager
        {
            public static void LoadScene(int sceneBuildIndex) { EngineLoop.pending = sceneBuildIndex; }
            /// <summary>
            /// A name not in Scenes gives index -1, which clears any pending load and loads
            /// nothing, whereas Unity logs an error.
            /// </summary>
            public static void LoadScene(string sceneName) { LoadScene(Index(sceneName)); }
            public static AsyncOperation LoadSceneAsync(string sceneName)
            {
                LoadScene(sceneName);
                return EngineLoop.loading = new AsyncOperation();
            }
            public static Scene GetActiveScene() { return new Scene { name = EngineLoop.activeScene }; }
            static int Index(string name) { return Array.FindIndex(EngineLoop.Scenes, s => s.name == name); }
        }
    }

    namespace UI
    {
        public class Image : Behaviour
        {
            public float fillAmount = 1;
        }
    }
}
