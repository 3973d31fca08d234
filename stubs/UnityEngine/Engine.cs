// Stand-in for the Unity engine, written for this project: not a renderer.
// Application, Time, Debug, PlayerPrefs, and Engine: the player loop a host drives by hand
// (messages by reflection, frames, queued input events, deferred Destroy).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.UI { internal class _ns { } }
namespace UnityEngine.Events { internal class _ns { } }
namespace UnityEngine.EventSystems { internal class _ns { } }
namespace UnityEngine.SceneManagement { internal class _ns { } }
namespace TMPro { internal class _ns { } }

namespace UnityEngine
{
    public static class Application
    {
        // Settable here. Default: the editor, not playing (edit mode). A built player is
        // isEditor = false, isPlaying = true.
        public static bool isEditor { get; set; } = true;
        public static bool isPlaying { get; set; }
    }

    public static class Time
    {
        // Settable here; Engine.RunFrame advances it.
        public static float realtimeSinceStartup { get; set; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        public static void LogError(object message, Object context) { LogError(message); }
    }

    // In memory only.
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static int GetInt(string key, int defaultValue) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue) { return values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue) { return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
    }

    // Stand-in only: what the engine's player loop would do, driven by the host.
    public static class Engine
    {
        internal static readonly List<Transform> roots = new List<Transform>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Queue<Event> events = new Queue<Event>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();

        // Resumes a coroutine: the innermost routine steps; one that ends hands over to the routine
        // below it in the same frame; a yielded IEnumerator starts nested at once.
        internal static void Step(Coroutine c)
        {
            while (c.stack.Count > 0) {
                System.Collections.IEnumerator top = c.stack.Peek();
                if (!top.MoveNext()) { c.stack.Pop(); continue; }
                if (top.Current is System.Collections.IEnumerator nested) { c.stack.Push(nested); continue; }
                return;
            }
            coroutines.Remove(c);
        }

        internal static bool inFrame;
        internal static Vector2 mousePosition;

        // Queues an input event for the GUI pass of the next frame.
        public static void QueueEvent(Event e) { if (e != null) events.Enqueue(e); }

        // One frame: time advances; Start (once), Update and LateUpdate for each enabled behaviour
        // on an active object, ordered by [ScriptOrder]; then OnGUI once with a Layout event and
        // once per queued event (Event.current set); then the Destroy calls of the frame happen.
        public static void RunFrame(float deltaSeconds = 1f / 60f)
        {
            Time.realtimeSinceStartup += deltaSeconds;
            inFrame = true;
            try {
                List<Behaviour> list = Ordered();
                foreach (Behaviour b in list) {
                    if (Runs(b) && !b.started) { b.started = true; Send(b, "Start"); }
                }
                foreach (Behaviour b in list) if (Runs(b) && b.started) Send(b, "Update");
                foreach (Behaviour b in list) if (Runs(b) && b.started) Send(b, "LateUpdate");
                foreach (Coroutine c in coroutines.ToArray()) if (Runs(c.owner)) Step(c);

                GUI.windowTitles.Clear();
                GUI.labels.Clear();
                var pending = new List<Event> { new Event { type = EventType.Layout } };
                while (events.Count > 0) pending.Add(events.Dequeue());
                foreach (Event e in pending) {
                    mousePosition = e.mousePosition;
                    Event.current = e;
                    foreach (Behaviour b in Ordered()) if (Runs(b)) Send(b, "OnGUI");
                }
            } finally {
                Event.current = null;
                inFrame = false;
                while (destroyQueue.Count > 0) {
                    Object o = destroyQueue[0];
                    destroyQueue.RemoveAt(0);
                    if (o != null) o.DestroyNow();
                }
            }
        }

        // Sends a parameterless message (e.g. "OnValidate") to a behaviour, or to every
        // behaviour of a GameObject, as the editor does.
        public static void SendMessage(Object target, string message)
        {
            if (target is GameObject go) { foreach (Component c in go.components.ToArray()) if (c is Behaviour b) Send(b, message); }
            else if (target is Behaviour b) Send(b, message);
        }

        // Back to a fresh start: every object destroyed, screen, time, flags, prefs and caches reset.
        public static void Reset()
        {
            foreach (Transform t in roots.ToArray()) Object.DestroyImmediate(t.gameObject);
            roots.Clear();
            destroyQueue.Clear();
            events.Clear();
            coroutines.Clear();
            mousePosition = Vector2.zero;
            Time.realtimeSinceStartup = 0f;
            Screen.width = 800;
            Screen.height = 600;
            Screen.fullScreen = false;
            Application.isEditor = true;
            Application.isPlaying = false;
            PlayerPrefs.values.Clear();
            QualitySettings.antiAliasing = 0;
            GUI.color = Color.white;
            GUI.windowTitles.Clear();
            GUI.labels.Clear();
            Gizmos.color = Color.white;
            Cursor.Clear();
            Resources.ClearCache();
        }

        static bool Runs(Behaviour b) { return b is MonoBehaviour && b.isActiveAndEnabled; }

        // All components of type T on active objects, in hierarchy order.
        internal static List<T> All<T>() where T : Component
        {
            var found = new List<T>();
            foreach (Transform root in roots.ToArray()) Collect(root, found);
            return found;
        }

        static void Collect<T>(Transform t, List<T> found) where T : Component
        {
            GameObject go = t.gameObject;
            if (!go.activeSelf || go.destroyed) return;
            foreach (Component c in go.components) if (c is T tc && !c.destroyed) found.Add(tc);
            foreach (Transform child in t.children) Collect(child, found);
        }

        static List<Behaviour> Ordered()
        {
            return All<Behaviour>().OrderBy(b => ScriptOrder(b.GetType())).ToList();
        }

        static readonly Dictionary<Type, int> orders = new Dictionary<Type, int>();

        // The project's own [ScriptOrder(n)] attribute (field `order`), read by name; 0 without it.
        static int ScriptOrder(Type type)
        {
            if (orders.TryGetValue(type, out int order)) return order;
            foreach (object a in type.GetCustomAttributes(true)) {
                if (a.GetType().Name == "ScriptOrder" && a.GetType().GetField("order")?.GetValue(a) is int n) order = n;
            }
            return orders[type] = order;
        }

        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        // The most derived parameterless method of that name, private ones included.
        static MethodInfo FindMessage(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out MethodInfo m)) return m;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
                m = t.GetMethod(name, flags, null, Type.EmptyTypes, null);
            }
            return messages[(type, name)] = m;
        }

        internal static void Send(Behaviour b, string message)
        {
            if (b is MonoBehaviour && !b.destroyed) Send((Object)b, message);
        }

        // Also a ScriptableObject's OnEnable when it is created or loaded. Exceptions are logged
        // and the loop goes on, as in the engine.
        internal static void Send(Object target, string message)
        {
            try {
                FindMessage(target.GetType(), message)?.Invoke(target, null);
            } catch (TargetInvocationException e) {
                Debug.LogError(target.GetType().Name + "." + message + ": " + e.InnerException);
            }
        }

        // A new behaviour on an active object: Awake, then OnEnable if enabled.
        internal static void Awaken(Behaviour b)
        {
            if (b.awoken || !b.gameObject.activeInHierarchy) return;
            b.awoken = true;
            Send(b, "Awake");
            if (b.enabled && b.gameObject.activeInHierarchy && !b.destroyed) Send(b, "OnEnable");
        }

        // An object became active (or inactive) in the hierarchy: its behaviours and those of its
        // active children are woken / enabled (or disabled).
        internal static void ActivateTree(GameObject go, bool active)
        {
            foreach (Component c in go.components.ToArray()) {
                if (!(c is Behaviour b) || b.destroyed) continue;
                if (active) {
                    if (!b.awoken) Awaken(b);
                    else if (b.enabled) Send(b, "OnEnable");
                } else if (b.awoken && b.enabled) {
                    Send(b, "OnDisable");
                }
            }
            foreach (Transform child in go.transform.children.ToArray()) {
                if (child.gameObject.activeSelf) ActivateTree(child.gameObject, active);
            }
        }

        // OnDisable and OnDestroy for the woken behaviours of an object and its children, then
        // everything is marked destroyed.
        internal static void DestroyTree(GameObject go)
        {
            bool active = go.activeInHierarchy;
            Component[] comps = go.components.ToArray();
            foreach (Component c in comps) {
                if (c is Behaviour b && b.awoken && b.enabled && active) Send(b, "OnDisable");
            }
            foreach (Component c in comps) {
                if (c is Behaviour b && b.awoken) Send(b, "OnDestroy");
            }
            foreach (Transform child in go.transform.children.ToArray()) {
                if (!child.gameObject.destroyed) DestroyTree(child.gameObject);
            }
            foreach (Component c in go.components) c.destroyed = true;
            go.destroyed = true;
        }
    }
}
