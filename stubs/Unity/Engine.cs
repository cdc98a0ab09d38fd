// Stand-in for the Unity engine: the engine's own part (scene loading, lifecycle messages, frames, coroutines,
// destruction at the end of the frame, cloning, the main-thread SynchronizationContext). The player drives it.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine.Events;

namespace UnityEngine.StandIn
{
    public static class Engine
    {
        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<(Object target, float at)> pendingDestroys = new List<(Object, float)>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly MainThreadContext context = new MainThreadContext();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static bool building, inFrame;
        static string pendingScene;

        public static string ActiveScene { get; private set; } = "";
        public static bool QuitRequested { get; private set; }
        public static float LastFrameSeconds { get; private set; }
        public static float Now => (float)clock.Elapsed.TotalSeconds;
        internal static int ObjectCount => roots.Sum(r => r.GetComponentsInChildren<Transform>(true).Length);

        /// <summary>Sets where the game keeps its data (persistentDataPath) and the folder standing for the game's data (dataPath).</summary>
        public static void Init(string persistentDataPath)
        {
            Application.persistentDataPath = persistentDataPath ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "Program");
            Application.dataPath = Path.Combine(AppContext.BaseDirectory, "Program_Data");
            Directory.CreateDirectory(Application.persistentDataPath);
            Directory.CreateDirectory(Application.dataPath);
            SynchronizationContext.SetSynchronizationContext(context);
            context.MainThread = Thread.CurrentThread;
        }

        public static void RegisterScene(string name, Action builder) => builders[name] = builder;

        /// <summary>Destroys every object, kept ones included, and forgets what was pending: a fresh engine.</summary>
        public static void Reset()
        {
            foreach (GameObject root in roots.ToList()) DestroyNow(root);
            roots.Clear();
            pendingDestroys.Clear();
            coroutines.Clear();
            context.Clear();
            pendingScene = null;
            QuitRequested = false;
            Input.Clear();
        }

        public static IReadOnlyList<GameObject> Roots => roots;

        internal static void AddRoot(GameObject go) => roots.Add(go);

        internal static void LoadScene(string name)
        {
            if (!builders.ContainsKey(name)) { Debug.LogError("Scene '" + name + "' couldn't be loaded"); return; }
            if (inFrame) pendingScene = name; else DoLoadScene(name);
        }

        static void DoLoadScene(string name)
        {
            pendingScene = null;
            foreach (GameObject root in roots.ToList())
                if (!root.kept) DestroyNow(root);
            ActiveScene = name;
            building = true;
            try { builders[name](); }
            finally { building = false; }
            foreach (GameObject root in roots.ToList()) Activate(root, false);
        }

        public static void Quit()
        {
            foreach (Behaviour b in Behaviours(all: false).Where(b => b.awoken)) Send(b, "OnApplicationQuit");
            QuitRequested = true;
        }

        //// FRAMES ////

        /// <summary>One frame: posted continuations, Start, Update, coroutines, LateUpdate, end of frame, destruction, scene load.</summary>
        public static void Frame()
        {
            inFrame = true;
            SynchronizationContext.SetSynchronizationContext(context);
            context.MainThread = Thread.CurrentThread;
            float start = Now;
            // Here deltaTime is the wall time since the last frame, floored at 1e-4 s. Unlike
            // Unity's, it is not capped by Time.maximumDeltaTime.
            Time.deltaTime = Math.Max(start - Time.time, 1e-4f);
            Time.time = start;
            Time.frameCount++;
            context.Run();
            List<Behaviour> behaviours = Behaviours(all: false);
            foreach (Behaviour b in behaviours)
                if (!b.started && Live(b)) { b.started = true; Send(b, "Start"); }
            // No FixedUpdate is ever sent in this stub, unlike Unity, which calls it on a fixed
            // timestep ahead of Update.
            foreach (Behaviour b in behaviours)
                if (b.started && Live(b)) Send(b, "Update");
            RunCoroutines(false);
            foreach (Behaviour b in behaviours)
                if (b.started && Live(b)) Send(b, "LateUpdate");
            ProcessDestroys();
            RunCoroutines(true);
            if (pendingScene != null) DoLoadScene(pendingScene);
            Input.EndFrame();
            LastFrameSeconds = Now - start;
            inFrame = false;
        }

        static bool Live(Behaviour b) => !b.destroyed && b.m_Enabled && b.gameObject.activeInHierarchy;

        /// <summary>The awoken, enabled behaviours of active objects (or every behaviour), in hierarchy order.</summary>
        static List<Behaviour> Behaviours(bool all)
        {
            var list = new List<Behaviour>();
            void Visit(GameObject go)
            {
                if (go.destroyed || (!all && !go.active)) return;
                foreach (Component c in go.components)
                    if (c is Behaviour b && (all || (b.awoken && b.m_Enabled))) list.Add(b);
                foreach (Transform child in go.transform.children.ToList()) Visit(child.gameObject);
            }
            foreach (GameObject root in roots.ToList()) Visit(root);
            return list;
        }

        //// MESSAGES ////

        static MethodInfo FindMessage(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return messages[(type, name)] = found;
        }

        /// <summary>Calls a message such as Awake or Update; an exception is logged and the frame goes on.</summary>
        internal static void Send(Behaviour b, string message)
        {
            MethodInfo m = FindMessage(b.GetType(), message);
            if (m == null) return;
            try { m.Invoke(b, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        //// ACTIVATION ////

        /// <summary>Wakes what never woke (Awake, then OnEnable) and, when asked, enables what had woken.</summary>
        static void Activate(GameObject go, bool enableAwoken)
        {
            if (building || go.destroyed || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToList())
            {
                if (!(c is Behaviour b) || b.destroyed) continue;
                if (!b.awoken)
                {
                    b.awoken = true;
                    Send(b, "Awake");
                    if (b.m_Enabled && go.activeInHierarchy && !b.destroyed) Send(b, "OnEnable");
                }
                else if (enableAwoken && b.m_Enabled && go.activeInHierarchy) Send(b, "OnEnable");
            }
            foreach (Transform child in go.transform.children.ToList())
                if (child.gameObject.active) Activate(child.gameObject, enableAwoken);
        }

        /// <summary>OnDisable on each woken, enabled behaviour below, even one whose OnEnable never ran; its coroutines stop.</summary>
        static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToList())
                if (c is Behaviour b && b.awoken && !b.destroyed)
                {
                    if (b.m_Enabled) Send(b, "OnDisable");
                    StopCoroutines(b);
                }
            foreach (Transform child in go.transform.children.ToList())
                if (child.gameObject.active) Deactivate(child.gameObject);
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.active == value) return;
            bool was = go.activeInHierarchy;
            go.active = value;
            bool now = go.activeInHierarchy;
            if (!was && now) Activate(go, true);
            else if (was && !now) Deactivate(go);
        }

        internal static void SetEnabled(Behaviour b, bool value)
        {
            if (b.m_Enabled == value) return;
            b.m_Enabled = value;
            if (!b.awoken || !b.gameObject.activeInHierarchy) return;
            Send(b, value ? "OnEnable" : "OnDisable");
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes<RequireComponent>(true))
                foreach (Type needed in req.Types)
                    if (go.GetComponent(needed) == null && needed != typeof(RectTransform)) go.AddComponent(needed);
            var c = (Component)Activator.CreateInstance(type, true);
            c.owner = go;
            Serializer.Fill(c, 0);
            go.components.Add(c);
            if (!building && c is Behaviour b && go.activeInHierarchy)
            {
                b.awoken = true;
                Send(b, "Awake");
                if (b.m_Enabled && go.activeInHierarchy && !b.destroyed) Send(b, "OnEnable");
            }
            return c;
        }

        internal static void SetParent(Transform t, Transform parent, bool worldPositionStays)
        {
            GameObject go = t.gameObject;
            bool was = go.activeInHierarchy;
            Vector3 position = t.position;
            Quaternion rotation = t.rotation;
            if (t.parentTransform is null) roots.Remove(go); else t.parentTransform.children.Remove(t);
            t.parentTransform = parent;
            if (parent is null) roots.Add(go); else parent.children.Add(t);
            if (worldPositionStays) { t.position = position; t.rotation = rotation; }
            bool now = go.activeInHierarchy;
            if (!was && now) Activate(go, true);
            else if (was && !now) Deactivate(go);
        }

        internal static void Keep(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.kept = true;
        }

        internal static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                string[] parts = name.TrimStart('/').Split('/', 2);
                foreach (GameObject root in roots.ToList())
                {
                    if (root.name != parts[0] || !root.activeInHierarchy || root.destroyed) continue;
                    Transform t = parts.Length == 1 ? root.transform : root.transform.Find(parts[1]);
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            GameObject Search(GameObject go)
            {
                if (!go.active || go.destroyed) return null;
                if (go.name == name) return go;
                foreach (Transform child in go.transform.children)
                {
                    GameObject found = Search(child.gameObject);
                    if (found != null) return found;
                }
                return null;
            }
            foreach (GameObject root in roots.ToList())
            {
                GameObject found = Search(root);
                if (found != null) return found;
            }
            return null;
        }

        //// DESTRUCTION ////

        internal static void Destroy(Object target, float delay)
        {
            if (target is null || target.destroyed) return;
            pendingDestroys.Add((target, Time.time + delay));
        }

        static void ProcessDestroys()
        {
            while (true)
            {
                var due = pendingDestroys.Where(p => p.at <= Time.time).ToList();
                if (due.Count == 0) return;
                pendingDestroys.RemoveAll(p => p.at <= Time.time);
                foreach (var p in due) DestroyNow(p.target);
            }
        }

        static void DestroyNow(Object target)
        {
            if (target.destroyed) return;
            // Any other Object, such as a ScriptableObject, is only marked destroyed here. Unity
            // also sends it OnDisable and OnDestroy.
            if (!(target is GameObject || target is Component)) { target.destroyed = true; return; }
            if (target is Component component && !(component is Transform))
            {
                if (component is Behaviour b && b.awoken)
                {
                    if (b.m_Enabled && b.gameObject.activeInHierarchy) Send(b, "OnDisable");
                    Send(b, "OnDestroy");
                    StopCoroutines(b);
                }
                component.gameObject.components.Remove(component);
                component.destroyed = true;
                return;
            }
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            if (go.destroyed) return;
            if (go.activeInHierarchy) Deactivate(go);
            foreach (Behaviour b in go.GetComponentsInChildren<Behaviour>(true))
                if (b.awoken) Send(b, "OnDestroy");
            if (go.transform.parentTransform is null) roots.Remove(go); else go.transform.parentTransform.children.Remove(go.transform);
            void Mark(GameObject g)
            {
                g.destroyed = true;
                foreach (Component c in g.components) { c.destroyed = true; if (c is MonoBehaviour mb) StopCoroutines(mb); }
                foreach (Transform child in g.transform.children) Mark(child.gameObject);
            }
            Mark(go);
        }

        //// COROUTINES ////

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                co.done = true;
                return co;
            }
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(Behaviour owner)
        {
            foreach (Coroutine co in coroutines)
                if (co.owner == (object)owner) co.Stop();
        }

        static void Step(Coroutine co)
        {
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more || co.done) { co.done = true; return; }
            object current = co.routine.Current;
            co.yieldFrame = Time.frameCount;
            co.wait = current;
            if (current is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
            else if (current is IEnumerator nested && !(current is CustomYieldInstruction)) co.wait = StartCoroutine(co.owner, nested);
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            switch (co.wait)
            {
                case WaitForEndOfFrame _: return endOfFrame;
                case WaitForSeconds _: return !endOfFrame && Time.time >= co.resumeAt;
                case Coroutine other: return other.done;
                case CustomYieldInstruction custom: return !custom.keepWaiting;
                case AsyncOperation op: return op.isDone;
                default: return !endOfFrame && Time.frameCount > co.yieldFrame;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToList())
                if (!co.done && Ready(co, endOfFrame)) Step(co);
            coroutines.RemoveAll(c => c.done);
        }

        //// CLONING ////

        internal static T Instantiate<T>(T original, Transform parent, bool place, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            bool wasBuilding = building;
            building = true;
            GameObject clone;
            try
            {
                clone = CloneTree(source, map);
                foreach (var pair in map.ToList())
                    if (pair.Key is Component from) Serializer.CopyFields(from, pair.Value, map);
                clone.name = source.name + "(Clone)";
                if (parent != null) SetParent(clone.transform, parent, false);
                if (place) { clone.transform.position = position; clone.transform.rotation = rotation; }
            }
            finally { building = wasBuilding; }
            Activate(clone, false);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var clone = source.transform is RectTransform ? new GameObject(source.name, typeof(RectTransform)) : new GameObject(source.name);
            clone.active = source.active;
            clone.tag = source.tag;
            map[source] = clone;
            map[source.transform] = clone.transform;
            foreach (Component c in source.components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.owner = clone;
                clone.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
                SetParent(CloneTree(child.gameObject, map).transform, clone.transform, false);
            return clone;
        }
    }

    /// <summary>What the engine serializes: fields that are public or [SerializeField], of a type it can keep.</summary>
    static class Serializer
    {
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

        static FieldInfo[] Fields(Type type)
        {
            if (cache.TryGetValue(type, out FieldInfo[] fields)) return fields;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Serializable(f.FieldType))
                        list.Add(f);
            return cache[type] = list.ToArray();
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (t.IsValueType) return t.Namespace != null && t.Namespace.StartsWith("UnityEngine") || t.IsDefined(typeof(SerializableAttribute));
            return !t.IsAbstract && !t.IsGenericTypeDefinition && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t);
        }

        static object Create(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        /// <summary>Serialized fields are never null: "" for a string, an empty array or list, an instance of a [Serializable] class.</summary>
        internal static void Fill(object target, int depth)
        {
            if (depth > 7) return;
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                Type t = f.FieldType;
                if (f.GetValue(target) != null || typeof(Object).IsAssignableFrom(t) || t.IsValueType) continue;
                if (t == typeof(string)) f.SetValue(target, "");
                else if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else
                {
                    object value = Create(t);
                    if (!typeof(IList).IsAssignableFrom(t)) Fill(value, depth + 1);
                    f.SetValue(target, value);
                }
            }
        }

        internal static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
                f.SetValue(to, Copy(f.GetValue(from), map));
        }

        /// <summary>References into the cloned hierarchy point at the clones; [Serializable] values are deep-copied.</summary>
        static object Copy(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out object mapped) ? mapped : o;
                case string _: return value;
                case UnityEventBase e: return e.CloneWith(o => map.TryGetValue(o, out object m) ? (Object)m : o);
                case Array a:
                    Array array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) array.SetValue(Copy(a.GetValue(i), map), i);
                    return array;
                case IList list:
                    var copy = (IList)Create(value.GetType());
                    foreach (object item in list) copy.Add(Copy(item, map));
                    return copy;
            }
            if (value.GetType().IsValueType) return value;
            object clone = Create(value.GetType());
            CopyFields(value, clone, map);
            return clone;
        }
    }

    sealed class MainThreadContext : SynchronizationContext
    {
        readonly ConcurrentQueue<(SendOrPostCallback callback, object state)> queue = new ConcurrentQueue<(SendOrPostCallback, object)>();
        internal Thread MainThread;

        public override void Post(SendOrPostCallback d, object state) => queue.Enqueue((d, state));
        public override void Send(SendOrPostCallback d, object state)
        {
            if (Thread.CurrentThread == MainThread) d(state);
            else { using var done = new ManualResetEventSlim(); Post(s => { try { d(s); } finally { done.Set(); } }, state); done.Wait(); }
        }
        public override SynchronizationContext CreateCopy() => this;

        /// <summary>Runs what was posted before this frame; what those post runs in the next one.</summary>
        internal void Run()
        {
            for (int n = queue.Count; n > 0 && queue.TryDequeue(out var item); n--)
            {
                try { item.callback(item.state); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
        internal void Clear() { while (queue.TryDequeue(out _)) { } }
    }
}

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal object wait;
        internal float resumeAt;
        internal int yieldFrame;
        internal bool done;
        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }
        internal void Stop() => done = true;
    }
}
