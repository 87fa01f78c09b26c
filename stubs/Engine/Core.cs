// Stand-in for the Unity engine: objects, components, the lifecycle called by reflection,
// coroutines and the frame loop. It lets the game's scripts run on .NET; it renders nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    /// <summary>
    /// Min and max are dropped in this stub, while Unity keeps them as fields for the Inspector.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        public static implicit operator bool(Object o) => !IsNull(o);
        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object other ? this == other : o == null && destroyed;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;

        /// <summary>
        /// Here destruction happens inside the call, with OnDisable and OnDestroy run at once.
        /// Unity delays destroying the object until after the current Update loop.
        /// </summary>
        public static void Destroy(Object o)
        {
            if (IsNull(o)) return;
            if (o is GameObject go) Engine.DestroyObject(go);
            else if (o is Component c) Engine.DestroyComponent(c);
            else o.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object o)
        {
            var go = o is Component c ? c.gameObject : o as GameObject;
            // This stub keeps the root of any object passed in. Unity honours the call only for a
            // root GameObject, or a component on one, and warns otherwise.
            if (go != null) go.transform.root.gameObject.keep = true;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).Cast<Object>().FirstOrDefault();

        /// <summary>Active objects only, as the engine does; the array is of the asked type.</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = Engine.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components)
                .Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToList();
            var array = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) array.SetValue(found[i], i);
            return (Object[])array;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool keep;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            // Every object gets a RectTransform in this stub, while Unity gives a plain Transform
            // to objects not made for UI.
            components.Add(new RectTransform { gameObject = this });
            Engine.Objects.Add(this);
            foreach (var t in types) AddComponent(t);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy => !destroyed && activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelfValue == value || destroyed) return;
            bool before = activeInHierarchy;
            var tree = transform.Descendants().Select(t => t.gameObject).Where(g => g.activeInHierarchy == before).ToList();
            activeSelfValue = value;
            foreach (var g in tree)
                if (g.activeInHierarchy != before) Engine.ActiveChanged(g, !before);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            Engine.Added(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();
        /// <summary>
        /// This stub also searches inactive objects. Unity's GetComponentInChildren() returns only
        /// components found on active GameObjects.
        /// </summary>
        public T GetComponentInChildren<T>() => transform.Descendants().SelectMany(t => t.gameObject.components).Where(c => !c.destroyed).OfType<T>().FirstOrDefault();

        /// <summary>
        /// A message that no component answers is ignored silently here. Unity's default
        /// RequireReceiver option logs an error.
        /// </summary>
        public void SendMessage(string method, object value = null) => Engine.SendMessage(this, method, value);

        /// <summary>Active objects only, as the engine does.</summary>
        public static GameObject Find(string name) => Engine.Objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public void SendMessage(string method, object value = null) => gameObject.SendMessage(method, value);
    }

    public class Behaviour : Component
    {
        bool enabledValue = true;
        public bool enabled
        {
            get => enabledValue;
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                if (gameObject.activeInHierarchy && this is MonoBehaviour mb && mb.awoken) Engine.Call(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly IEnumerator root;
        internal object waitingFor;
        internal bool done;
        internal string methodName;
        internal Coroutine(IEnumerator root) { this.root = root; stack.Push(root); }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        /// <summary>Runs the routine at once up to its first yield, as the engine does.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) => Begin(routine, null);

        /// <summary>Starts this behaviour's routine of that name (no arguments), so that its name can stop it.</summary>
        public Coroutine StartCoroutine(string methodName) => Begin((IEnumerator)Engine.Find(GetType(), methodName, 0).Invoke(this, null), methodName);

        Coroutine Begin(IEnumerator routine, string methodName)
        {
            var co = new Coroutine(routine) { methodName = methodName };
            coroutines.Add(co);
            Engine.Step(this, co);
            return co;
        }

        public void StopCoroutine(IEnumerator routine) { foreach (var co in coroutines.Where(c => c.root == routine)) co.done = true; }
        /// <summary>As in the engine, a name stops only routines started by name.</summary>
        public void StopCoroutine(string methodName) { foreach (var co in coroutines.Where(c => c.methodName == methodName)) co.done = true; }
        public void StopAllCoroutines() { foreach (var co in coroutines) co.done = true; }
    }

    /// <summary>The engine's runtime: the host drives it one frame at a time.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static int loading;
        static readonly List<Component> pendingAwake = new List<Component>();
        static float fixedAccumulator;

        static readonly System.Collections.Concurrent.ConcurrentQueue<Action> mainThread = new System.Collections.Concurrent.ConcurrentQueue<Action>();

        /// <summary>Work finished elsewhere (a reply, a plug-in's answer) is handed back to the frame loop.</summary>
        public static void RunOnMainThread(Action action) => mainThread.Enqueue(action);

        /// <summary>Forgets every object and all engine state (a new process, as far as the game sees).</summary>
        public static void Reset()
        {
            foreach (var g in Objects.ToList())
            {
                g.destroyed = true;
                foreach (var c in g.components) c.destroyed = true;
            }
            Objects.Clear();
            pendingAwake.Clear();
            mainThread.Clear();
            loading = 0;
            fixedAccumulator = 0;
            Time.time = 0; Time.deltaTime = 0;
            Input.Reset();
            UnityEngine.SceneManagement.SceneManager.Reset();
            RenderTexture.active = null;
            UnityEngine.EventSystems.EventSystem.current = null;
            PlayerPrefs.Reload();
        }

        /// <summary>A message's method, private ones included; one that takes no argument also answers a message that carries one.</summary>
        internal static MethodInfo Find(Type type, string name, int args = -1)
        {
            if (methods.TryGetValue((type, name + args), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= Math.Max(args, 1))
                    .OrderBy(x => x.GetParameters().Length == args ? 0 : 1).FirstOrDefault();
            return methods[(type, name + args)] = m;
        }

        /// <summary>Calls a lifecycle method by name, private ones included; an IEnumerator result runs as a coroutine.</summary>
        internal static void Call(Component c, string name, params object[] args)
        {
            var m = Find(c.GetType(), name, args.Length == 0 ? -1 : args.Length);
            if (m == null) return;
            var pars = m.GetParameters().Length == args.Length ? args : new object[m.GetParameters().Length];
            object result;
            try { result = m.Invoke(c, pars); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return; }
            if (result is IEnumerator routine && c is MonoBehaviour mb && !mb.destroyed) mb.StartCoroutine(routine);
        }

        internal static void SendMessage(GameObject go, string method, object value)
        {
            foreach (var c in go.components.ToList())
            {
                var m = Find(c.GetType(), method, value == null ? -1 : 1);
                if (m == null || c.destroyed) continue;
                try { m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value }); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            }
        }

        internal static void Added(Component c)
        {
            if (loading > 0) { pendingAwake.Add(c); return; }
            if (c.gameObject.activeInHierarchy) Wake(c);
        }

        static void Wake(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.awoken || mb.destroyed) return;
            mb.awoken = true;
            Call(mb, "Awake");
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
        }

        /// <summary>Objects made while a scene is built wake together afterwards, with their fields set.</summary>
        internal static void EndLoading()
        {
            if (--loading > 0) return;
            var list = pendingAwake.ToList();
            pendingAwake.Clear();
            foreach (var c in list) if (c.gameObject.activeInHierarchy) Wake(c);
        }

        internal static void BeginLoading() => loading++;

        internal static void ActiveChanged(GameObject g, bool active)
        {
            foreach (var c in g.components.OfType<MonoBehaviour>().ToList())
            {
                if (active)
                {
                    if (!c.awoken) { if (loading == 0) Wake(c); }
                    else if (c.enabled) Call(c, "OnEnable");
                }
                else
                {
                    if (c.awoken && c.enabled) Call(c, "OnDisable");
                    c.StopAllCoroutines();
                }
            }
        }

        internal static void DestroyObject(GameObject go)
        {
            foreach (var t in go.transform.Descendants().Reverse().ToList())
            {
                var g = t.gameObject;
                foreach (var c in g.components.OfType<MonoBehaviour>().ToList())
                {
                    if (c.awoken && c.enabled && g.activeInHierarchy) Call(c, "OnDisable");
                    if (c.awoken) Call(c, "OnDestroy");
                }
                foreach (var c in g.components) c.destroyed = true;
                g.destroyed = true;
                Objects.Remove(g);
            }
            go.transform.SetParent(null);
        }

        internal static void DestroyComponent(Component c)
        {
            // A removed component gets OnDisable but never OnDestroy in this stub. Unity also
            // calls OnDestroy on a MonoBehaviour that was active.
            if (c is MonoBehaviour mb && mb.awoken && mb.enabled && c.gameObject.activeInHierarchy) Call(mb, "OnDisable");
            c.destroyed = true;
            c.gameObject.components.Remove(c);
        }

        static IEnumerable<MonoBehaviour> Live() =>
            Objects.ToList().Where(g => g.activeInHierarchy).SelectMany(g => g.components.ToList()).OfType<MonoBehaviour>()
                .Where(m => !m.destroyed && m.awoken);

        /// <summary>One frame of dt seconds: scene loads, Start, FixedUpdate, Update, coroutines, end of frame.</summary>
        public static void Frame(float dt)
        {
            UnityEngine.SceneManagement.SceneManager.ProcessLoads();
            while (mainThread.TryDequeue(out var action))
            {
                try { action(); }
                catch (Exception e) { Debug.LogException(e); }
            }
            Time.deltaTime = dt;
            Time.time += dt;
            foreach (var m in Live().Where(m => m.enabled && !m.started).ToList())
            {
                if (m.destroyed || !m.gameObject.activeInHierarchy) continue;
                m.started = true;
                Call(m, "Start");
            }
            fixedAccumulator += dt;
            while (fixedAccumulator >= Time.fixedDeltaTime)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                foreach (var m in Live().Where(m => m.enabled && m.started).ToList()) if (!m.destroyed) Call(m, "FixedUpdate");
            }
            foreach (var m in Live().Where(m => m.enabled && m.started).ToList()) if (!m.destroyed && m.gameObject.activeInHierarchy) Call(m, "Update");
            foreach (var m in Live().ToList()) RunCoroutines(m, false);
            foreach (var m in Live().ToList()) RunCoroutines(m, true);
            Input.EndFrame();
        }

        static void RunCoroutines(MonoBehaviour m, bool endOfFrame)
        {
            foreach (var co in m.coroutines.ToList())
            {
                if (co.done || m.destroyed) continue;
                if ((co.waitingFor is WaitForEndOfFrame) != endOfFrame) continue;
                if (!Ready(co.waitingFor)) continue;
                Step(m, co);
            }
            m.coroutines.RemoveAll(c => c.done);
        }

        static bool Ready(object w)
        {
            switch (w)
            {
                case null: return true;
                case WaitForSeconds s: return Time.time >= s.until - 1e-5f;
                case CustomYieldInstruction y: return !y.keepWaiting;
                case AsyncOperation a: return a.isDone;
                default: return true;
            }
        }

        internal static void Step(MonoBehaviour owner, Coroutine co)
        {
            co.waitingFor = null;
            while (co.stack.Count > 0 && !co.done)
            {
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.done = true; return; }
                if (co.done) return;
                if (!more) { co.stack.Pop(); continue; }
                var y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                if (y is WaitForSeconds s) s.until = Time.time + s.seconds;
                co.waitingFor = y;
                return;
            }
            co.done = true;
        }

        /// <summary>Sends a message to every live behaviour, as the engine does for focus and pause.</summary>
        public static void Broadcast(string method, params object[] args)
        {
            foreach (var m in Live().ToList()) if (!m.destroyed) Call(m, method, args);
        }

        public static void Focus(bool focus) => Broadcast("OnApplicationFocus", focus);
        public static void Pause(bool pause) => Broadcast("OnApplicationPause", pause);
        public static void Quit() => Broadcast("OnApplicationQuit");

        /// <summary>A tap: the first IPointerClickHandler up from the object gets the click.</summary>
        public static bool Click(GameObject go)
        {
            for (var t = go?.transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy) return false;
                var handlers = t.gameObject.GetComponents<UnityEngine.EventSystems.IPointerClickHandler>();
                var button = t.gameObject.GetComponent<UnityEngine.UI.Button>();
                if (button != null)
                {
                    if (!button.interactable || !button.enabled) return false;
                    button.onClick.Invoke();
                    return true;
                }
                if (handlers.Length > 0)
                {
                    foreach (var h in handlers) h.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current));
                    return true;
                }
            }
            return false;
        }

        public static IEnumerable<GameObject> AllObjects => Objects.ToList();
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        internal float until;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }
}
