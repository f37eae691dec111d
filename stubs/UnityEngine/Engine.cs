// Stand-in for the engine's player loop. Not an engine API: the console host and the tests drive
// it. It keeps the loaded objects, runs the lifecycle messages (Awake, OnEnable, Start, Update,
// OnDisable, OnDestroy, OnApplicationPause/Quit, OnCollisionEnter), coroutines, frames and time,
// delayed destroys, Instantiate, and the scenes and prefabs that the host registers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>A component that the engine advances once a frame after the scripts' Update.</summary>
    internal interface IEngineTick
    {
        void Tick(float deltaTime, float unscaledDeltaTime);
    }

    public static class Engine
    {
        /// <summary>Seconds of one frame.</summary>
        public const float FrameTime = 1f / 30f;

        private static List<GameObject> objects = new List<GameObject>();
        private static List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<(Object obj, float at)> delayedDestroys = new List<(Object, float)>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static int loading;
        private static bool buildingAsset;
        private static List<GameObject> loadedNow;
        private static string pendingScene;

        /// <summary>Raised once a frame after Update and the coroutines, with scaled and unscaled delta.</summary>
        internal static event Action<float, float> LateTick;

        public static TextWriter Output = Console.Out;
        public static string CurrentScene { get; private set; }
        public static bool QuitRequested { get; private set; }
        public static int FrameCount { get; private set; }

        /// <summary>Clears every object, scene, prefab and the clock (tests start from here).</summary>
        public static void Reset()
        {
            foreach (var go in objects)
            {
                foreach (var mb in go.components.OfType<MonoBehaviour>().ToList()) Disable(mb); // the old run ends: OnDisable
                go.destroyed = true;
                foreach (var c in go.components) c.destroyed = true;
            }
            objects = new List<GameObject>();
            coroutines = new List<Coroutine>();
            delayedDestroys.Clear();
            destroyQueue.Clear();
            scenes.Clear();
            prefabs.Clear();
            pendingScene = null;
            CurrentScene = null;
            QuitRequested = false;
            FrameCount = 0;
            loading = 0;
            buildingAsset = false;
            Time.Reset();
            Input.Reset();
            LateTick = null;
            ResetStatics?.Invoke();
        }

        /// <summary>Other stand-ins clear their own static state here.</summary>
        internal static event Action ResetStatics;

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>Builds a prefab: what <paramref name="build"/> creates is an asset, not in any scene.</summary>
        public static void RegisterPrefab(string path, Func<GameObject> build)
        {
            buildingAsset = true;
            try { prefabs[path] = build(); }
            finally { buildingAsset = false; }
        }

        internal static GameObject Prefab(string path) => prefabs.TryGetValue(path, out var p) ? p : null;

        internal static IEnumerable<GameObject> LiveObjects() => objects.Where(o => !o.destroyed && !o.isAsset).ToList();

        internal static void Register(GameObject go)
        {
            go.isAsset = buildingAsset;
            objects.Add(go);
            loadedNow?.Add(go);
        }

        // ---- scenes ----

        /// <summary>Builds the scene now: no object before it is kept but those kept on load.</summary>
        public static void LoadScene(string name)
        {
            if (!scenes.TryGetValue(name, out var build)) throw new ArgumentException("no scene registered as " + name);
            foreach (var go in LiveObjects().Where(g => g.transform.parent == null && !g.keepOnLoad))
                DestroyNow(go);
            CurrentScene = name;
            BuildDeferred(build);
        }

        /// <summary>Runs <paramref name="build"/> with the lifecycle held back, then wakes what it made in order.</summary>
        public static void BuildDeferred(Action build)
        {
            var outer = loadedNow;
            var made = loadedNow = new List<GameObject>();
            loading++;
            try { build(); }
            finally { loading--; loadedNow = outer; outer?.AddRange(made); }
            if (loading == 0)
                foreach (var go in made.Where(g => !g.destroyed && g.activeInHierarchy))
                    Activated(go);
        }

        internal static void RequestScene(string name) => pendingScene = name;

        // ---- frames ----

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames && !QuitRequested; i++) Step();
        }

        public static void Step()
        {
            if (pendingScene != null)
            {
                var s = pendingScene;
                pendingScene = null;
                LoadScene(s);
            }
            FrameCount++;
            Time.Advance(FrameTime);
            Input.BeginFrame();

            foreach (var b in Behaviours())
                if (!b.started && b.awoken && b.isActiveAndEnabled && !Doomed(b))
                {
                    b.started = true;
                    if (Call(b, "Start") is IEnumerator e) StartCoroutine(b, e);
                }
            foreach (var c in LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).ToList())
                if (c is IEngineTick tick && !c.destroyed && !(c is Behaviour bh && !bh.enabled) && c is Rigidbody)
                    tick.Tick(Time.deltaTime, Time.unscaledDeltaTime);
            // Update is the only per-frame message the scripts get here; unlike Unity, FixedUpdate
            // and LateUpdate are never sent, and the Rigidbody step above runs once a frame with
            // the frame's delta rather than on a fixed timestep.
            foreach (var b in Behaviours())
                if (b.started && b.isActiveAndEnabled && !Doomed(b)) Call(b, "Update");

            ResumeCoroutines(false);
            foreach (var c in LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).ToList())
                if (c is IEngineTick tick && !c.destroyed && !(c is Behaviour bh && !bh.enabled) && !(c is Rigidbody))
                    tick.Tick(Time.deltaTime, Time.unscaledDeltaTime);
            LateTick?.Invoke(Time.deltaTime, Time.unscaledDeltaTime);
            ResumeCoroutines(true);

            foreach (var d in delayedDestroys.Where(d => d.at <= Time.time).ToList())
            {
                delayedDestroys.Remove(d);
                Destroy(d.obj, 0f);
            }
            var queue = destroyQueue.ToList();
            destroyQueue.Clear();
            foreach (var o in queue) DestroyNow(o);
            Input.EndFrame();
        }

        /// <summary>Destroyed, or to be destroyed at the end of this frame.</summary>
        private static bool Doomed(Component c) =>
            c.destroyed || c.destroyQueued || c.gameObject.destroyQueued || c.gameObject.destroyed;

        private static List<MonoBehaviour> Behaviours() =>
            LiveObjects().SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();

        // ---- lifecycle ----

        internal static void ComponentAdded(Component c)
        {
            var go = c.gameObject;
            if (go.isAsset || loading > 0 || !(c is MonoBehaviour mb) || !go.activeInHierarchy) return;
            Wake(mb);
        }

        private static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy && !mb.onEnableDone)
            {
                mb.onEnableDone = true;
                Call(mb, "OnEnable");
            }
        }

        internal static void Activated(GameObject go)
        {
            if (go.isAsset || loading > 0) return;
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
                if (!mb.destroyed && go.activeInHierarchy) Wake(mb);
        }

        internal static void Deactivated(GameObject go)
        {
            if (go.isAsset) return;
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                StopAllCoroutines(mb);
                if (mb.onEnableDone)
                {
                    mb.onEnableDone = false;
                    Call(mb, "OnDisable");
                }
            }
        }

        internal static void Enable(MonoBehaviour mb)
        {
            if (!mb.gameObject.isAsset && loading == 0) Wake(mb);
        }

        internal static void Disable(MonoBehaviour mb)
        {
            if (!mb.onEnableDone) return;
            mb.onEnableDone = false;
            Call(mb, "OnDisable");
        }

        /// <summary>Sends OnApplicationPause(paused) to every behaviour.</summary>
        public static void Pause(bool paused)
        {
            foreach (var b in Behaviours()) if (b.awoken) Call(b, "OnApplicationPause", paused);
        }

        /// <summary>Sends OnApplicationQuit to every behaviour and ends the run.</summary>
        public static void Quit()
        {
            if (QuitRequested) return;
            foreach (var b in Behaviours()) if (b.awoken) Call(b, "OnApplicationQuit");
            QuitRequested = true;
        }

        /// <summary>Calls a method of the behaviour by name, any access, on its class or a base class.</summary>
        internal static object Call(MonoBehaviour mb, string name, params object[] args)
        {
            var m = Method(mb.GetType(), name);
            if (m == null) return null;
            var ps = m.GetParameters();
            object[] a = ps.Length == 0 ? null : ps.Select((p, i) =>
                i < args.Length && (args[i] == null || p.ParameterType.IsInstanceOfType(args[i])) ? args[i]
                : p.HasDefaultValue ? p.DefaultValue
                : p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray();
            try { return m.Invoke(mb, a); }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal static bool Invoke(MonoBehaviour mb, string name, object value)
        {
            if (Method(mb.GetType(), name) == null) return false;
            if (value == null) Call(mb, name); else Call(mb, name, value);
            return true;
        }

        private static MethodInfo Method(Type t, string name)
        {
            if (methods.TryGetValue((t, name), out var m)) return m;
            for (var k = t; k != null && k != typeof(MonoBehaviour) && m == null; k = k.BaseType)
                m = k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name);
            return methods[(t, name)] = m;
        }

        // ---- destroy ----

        internal static void Destroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            if (t > 0) delayedDestroys.Add((obj, Time.time + t));
            else if (!obj.destroyQueued)
            {
                obj.destroyQueued = true;
                destroyQueue.Add(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var t in go.transform.SelfAndDescendants().Reverse().ToList())
                {
                    var g = t.gameObject;
                    bool active = g.activeInHierarchy;
                    foreach (var c in g.components.ToList()) DestroyComponent(c, active);
                    g.destroyed = true;
                }
                go.transform.parentField?.children.Remove(go.transform);
                go.transform.parentField = null;
                objects.Remove(go);
                foreach (var t in go.transform.SelfAndDescendants().ToList()) objects.Remove(t.gameObject);
            }
            else if (obj is Component c)
            {
                DestroyComponent(c, c.gameObject.activeInHierarchy);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        private static void DestroyComponent(Component c, bool active)
        {
            if (c is MonoBehaviour mb && !mb.gameObject.isAsset)
            {
                StopAllCoroutines(mb);
                if (active && mb.onEnableDone) { mb.onEnableDone = false; Call(mb, "OnDisable"); }
                if (mb.awoken) Call(mb, "OnDestroy");
            }
            c.destroyed = true;
        }

        // ---- instantiate ----

        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (ReferenceEquals(original, null)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;
            if (srcRoot == null) return original.ShallowCopy();
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var made = new List<GameObject>();
            loading++;
            GameObject root;
            try
            {
                root = CloneTree(srcRoot, map, made);
                root.name = srcRoot.name + "(Clone)";
                foreach (var pair in map.ToList())
                    if (pair.Key is Component src && !(src is Transform))
                        CopyFields(src, (Component)pair.Value, map);
                root.transform.SetParent(parent, false);
                if (position.HasValue) root.transform.position = position.Value;
                if (rotation.HasValue) root.transform.rotation = rotation.Value;
            }
            finally { loading--; }
            if (loading == 0)
                foreach (var go in made.Where(g => !g.destroyed && g.activeInHierarchy)) Activated(go);
            else loadedNow?.AddRange(made);
            return (Object)map[original];
        }

        private static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<GameObject> made)
        {
            var t = (Transform)src.transform.ShallowCopy();
            t.children = new List<Transform>();
            t.parentField = null;
            t.destroyed = t.destroyQueued = false;
            var go = new GameObject(src.name, t) { tag = src.tag, layer = src.layer };
            go.ResetClone(src.activeSelf);
            made.Add(go);
            map[src] = go;
            map[src.transform] = t;
            foreach (var c in src.components.Where(c => !(c is Transform) && !c.destroyed))
            {
                Component copy = c.GetType().Assembly == typeof(Engine).Assembly
                    ? (Component)c.ShallowCopy()
                    : (Component)Activator.CreateInstance(c.GetType(), true);
                copy.destroyed = copy.destroyQueued = false;
                if (copy is MonoBehaviour mb)
                {
                    mb.awoken = mb.started = mb.onEnableDone = false;
                    mb.enabled = ((MonoBehaviour)c).enabled;
                }
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform)
                CloneTree(child.gameObject, map, made).transform.SetParent(t, false);
            return go;
        }

        /// <summary>Copies what the engine would serialize, pointing references inside the copy at the copy.</summary>
        private static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            bool engineType = src.GetType().Assembly == typeof(Engine).Assembly;
            for (var t = src.GetType(); t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!engineType && !Serialized(f)) continue;
                    f.SetValue(dst, Remap(f.GetValue(src), map));
                }
        }

        private static bool Serialized(FieldInfo f) =>
            !f.IsInitOnly && !f.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(f.FieldType) &&
            (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null);

        private static object Remap(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (map.TryGetValue(v, out var m)) return m;
            if (v is Object || v is string || v.GetType().IsValueType) return v;
            if (v is Events.UnityEventBase ev) return ev.CloneFor(o => (Object)Remap(o, map));
            if (v is Array arr)
            {
                var a = (Array)arr.Clone();
                for (int i = 0; i < a.Length; i++) a.SetValue(Remap(a.GetValue(i), map), i);
                return a;
            }
            if (v is IList list && v.GetType().IsGenericType)
            {
                var l = (IList)Activator.CreateInstance(v.GetType());
                foreach (var e in list) l.Add(Remap(e, map));
                return l;
            }
            if (v.GetType().IsSerializable && !(v is Delegate))
            {
                var copy = v.GetType().GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null);
                foreach (var f in v.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    f.SetValue(copy, Remap(f.GetValue(v), map));
                return copy;
            }
            return v;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new ArgumentNullException(nameof(routine));
            var co = new Coroutine(owner, routine);
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                co.done = true;
                return co;
            }
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var co in coroutines.Where(c => c.owner == owner && c.root == routine).ToList()) Stop(co);
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine routine)
        {
            if (routine != null && routine.owner == owner) Stop(routine);
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (var co in coroutines.Where(c => ReferenceEquals(c.owner, owner)).ToList()) Stop(co);
        }

        private static void Stop(Coroutine co)
        {
            co.done = true;
            coroutines.Remove(co);
        }

        internal static IEnumerator DelayedCall(MonoBehaviour mb, string name, float time)
        {
            yield return new WaitForSeconds(time);
            Call(mb, name);
        }

        private static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.done || co.endOfFrame != endOfFrame || co.startFrame == FrameCount && !endOfFrame) continue;
                if (co.wait != null && !co.wait()) continue;
                Advance(co);
            }
        }

        /// <summary>Runs the coroutine up to its next wait.</summary>
        private static void Advance(Coroutine co)
        {
            co.wait = null;
            co.endOfFrame = false;
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                    co.stack.Clear();
                    co.stack.Push(top);
                }
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Stop(co); return; }
                    continue;
                }
                object y = top.Current;
                co.startFrame = FrameCount;
                switch (y)
                {
                    case null:
                        return;
                    case WaitForSeconds w:
                        float until = Time.time + w.seconds;
                        co.wait = () => Time.time >= until - 1e-4f;
                        return;
                    case WaitForEndOfFrame _:
                        co.endOfFrame = true;
                        return;
                    case Coroutine other:
                        if (other.done) continue;
                        co.wait = () => other.done;
                        return;
                    case IEnumerator nested:
                        co.stack.Push(nested);
                        continue;
                    default:
                        return;
                }
            }
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done, endOfFrame;
        internal int startFrame;
        internal Func<bool> wait;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            root = routine;
            stack.Push(routine);
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>Waits while keepWaiting is true; checked at once when yielded, then every frame.</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }
}
