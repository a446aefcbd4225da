// Stand-in for the Unity engine: the frame loop, lifecycle messages, coroutines, Invoke, destruction,
// scenes and prefabs (the host's part through the Engine class), Time, Application, Debug, Screen, SystemInfo.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;   // one frame = 1/60 game second (times Time.timeScale)
        public static event Action OnReset;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();
        internal static string activeScene = "";
        static string pendingScene;
        static bool inFrame;
        static int deferDepth, busy, frameCount;
        static double fixedAccumulator;

        internal sealed class InvokeEntry { public MonoBehaviour owner; public string method; public float at, rate; }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;
        public static void RegisterPrefab(string name, Func<GameObject> build) => prefabs[name] = build;

        public static GameObject InstantiatePrefab(string name, Vector3 position, Quaternion rotation)
        {
            if (!prefabs.TryGetValue(name, out var build))
            {
                Debug.Log("Error: no prefab named '" + name + "' to instantiate");
                return null;
            }
            GameObject go = null;
            Build(() =>
            {
                go = build();
                go.transform.position = position;
                go.transform.localEuler = rotation.eulerAngles;
            });
            return go;
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Frame();
        }

        public static void Run(float seconds) => Step((int)Math.Round(seconds / FrameTime));

        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            if (condition()) return true;
            int frames = (int)Math.Round(maxSeconds / FrameTime);
            for (int i = 0; i < frames; i++)
            {
                Frame();
                if (condition()) return true;
            }
            return false;
        }

        // A fresh world: every object destroyed (kept ones too) and all engine state back to its start.
        public static void Reset()
        {
            pendingScene = null;
            inFrame = false;
            deferDepth = 0;
            busy = 1;
            pendingAwake.Clear();
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform._parent is null) DestroyNow(go);
            busy = 0;
            objects.Clear();
            behaviours.Clear();
            foreach (Coroutine c in coroutines) c.done = true;
            coroutines.Clear();
            invokes.Clear();
            pendingDestroy.Clear();
            pendingScene = null;
            activeScene = "";
            frameCount = 0;
            fixedAccumulator = 0;
            Time.ResetClock();
            Input.Clear();
            PlayerPrefs.DropCache();
            SceneManager.ClearHandlers();
            EventSystems.EventSystem.current = null;
            AudioListener.volume = 1f;
            Screen.width = 1280;
            Screen.height = 720;
            Application.ResetFlags();
            OnReset?.Invoke();
        }

        // ---- the frame ----
        static void Frame()
        {
            inFrame = true;
            try
            {
                frameCount++;
                Time.BeginFrame(FrameTime);
                RunStarts();
                fixedAccumulator += Time.deltaTime;
                float fixedDt = Time.fixedDeltaTime;
                while (fixedDt > 0 && fixedAccumulator >= fixedDt - 1e-6)
                {
                    fixedAccumulator -= fixedDt;
                    Time.inFixedStep = true;
                    try
                    {
                        CallAll("FixedUpdate");
                        Physics.Step(fixedDt);
                    }
                    finally { Time.inFixedStep = false; }
                }
                RunStarts();
                CallAll("Update");
                RunCoroutines();
                RunInvokes();
                CallAll("LateUpdate");
                foreach (Coroutine c in coroutines.ToArray())
                    if (!c.done && c.wait is WaitForEndOfFrame) Advance(c);
                ProcessDestroy();
                Input.EndFrame();
            }
            finally { inFrame = false; }
            AfterWork();
        }

        static void RunStarts()
        {
            for (int round = 0; round < 100; round++)
            {
                var list = behaviours.FindAll(b => !b.started && b.enabledState && !b.destroyed);
                if (list.Count == 0) return;
                foreach (MonoBehaviour b in list)
                {
                    if (b.started || !b.enabledState || b.destroyed) continue;
                    b.started = true;
                    Call(b, "Start");
                }
            }
        }

        static void CallAll(string message)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.started && b.enabledState && !b.destroyed) Call(b, message);
        }

        // Processes what waited for the engine to be idle (outside a frame, no builder running).
        static void AfterWork()
        {
            if (inFrame || busy > 0) return;
            ProcessDestroy();
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadNow(name);
            }
        }

        // ---- messages ----
        internal static MethodInfo[] Methods(Type type, string name)
        {
            if (!methodCache.TryGetValue((type, name), out var found))
            {
                var list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == name && !m.IsGenericMethodDefinition) list.Add(m);
                methodCache[(type, name)] = found = list.ToArray();
            }
            return found;
        }

        // Calls a parameterless message method by name, if the behaviour has one.
        internal static void Call(MonoBehaviour b, string name)
        {
            foreach (MethodInfo m in Methods(b.GetType(), name))
                if (m.GetParameters().Length == 0) { Invoke(b, m, null); return; }
        }

        internal static void SendMessage(GameObject go, string name, object arg)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour b) || b.destroyed) continue;
                MethodInfo chosen = null;
                foreach (MethodInfo m in Methods(b.GetType(), name))
                {
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) { chosen = m; break; }
                    if (ps.Length == 0 && chosen == null) chosen = m;
                }
                if (chosen != null) Invoke(b, chosen, chosen.GetParameters().Length == 1 ? new[] { arg } : null);
            }
        }

        // Runs a script method as the engine does: an exception is logged and play goes on;
        // a returned IEnumerator runs as a coroutine.
        static void Invoke(MonoBehaviour b, MethodInfo m, object[] args)
        {
            try
            {
                if (m.Invoke(b, args) is IEnumerator routine) StartCoroutine(b, routine);
            }
            catch (TargetInvocationException e) { LogException(e.InnerException ?? e); }
        }

        internal static void LogException(Exception e) => Console.WriteLine(e.GetType().FullName + ": " + e.Message + "\n" + e.StackTrace);

        // ---- lifecycle ----
        // Awake at the first activation, then OnEnable/OnDisable as the enabled-and-active state changes.
        internal static void Refresh(Component c)
        {
            if (!(c is MonoBehaviour b) || b.destroyed) return;
            if (!b.awoken)
            {
                if (!b.go.activeInHierarchy) return;
                if (deferDepth > 0)
                {
                    if (!b.pendingAwake) { b.pendingAwake = true; pendingAwake.Add(b); }
                    return;
                }
                b.awoken = true;
                Call(b, "Awake");
                if (b.destroyed) return;
            }
            bool want = b.enabled && !b.go.destroyed && b.go.activeInHierarchy;
            if (want == b.enabledState) return;
            b.enabledState = want;
            Call(b, want ? "OnEnable" : "OnDisable");
        }

        internal static void HierarchyChanged(GameObject root)
        {
            var list = new List<GameObject>();
            Collect(root, list);
            foreach (GameObject go in list)
            {
                if (go.destroyed) continue;
                if (!go.activeInHierarchy) StopCoroutines(c => ReferenceEquals(c.owner.go, go));
                foreach (Component c in go.components.ToArray()) Refresh(c);
            }
        }

        static void Collect(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go.transform.children.ToArray()) Collect(child.go, list);
        }

        // Fills null serialized fields as Unity's serializer leaves them: arrays empty, lists new,
        // strings "", [Serializable] plain classes new; engine-object fields stay null.
#pragma warning disable SYSLIB0050
        internal static void FillSerialized(object target, int depth)
        {
            if (depth > 7) return;
            for (Type t = target.GetType(); t != null && t.Assembly != typeof(Object).Assembly && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (f.GetValue(target) != null) continue;
                    Type ft = f.FieldType;
                    object value = null;
                    if (ft == typeof(string)) value = "";
                    else if (ft.IsArray) value = Array.CreateInstance(ft.GetElementType(), 0);
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(ft);
                    else if (ft.IsClass && !ft.IsAbstract && ft.IsSerializable && !typeof(Object).IsAssignableFrom(ft)
                             && !typeof(Delegate).IsAssignableFrom(ft) && ft.Assembly != typeof(object).Assembly
                             && ft.GetConstructor(Type.EmptyTypes) != null)
                    {
                        value = Activator.CreateInstance(ft);
                        FillSerialized(value, depth + 1);
                    }
                    if (value != null) f.SetValue(target, value);
                }
            }
        }

        // Runs a builder with Awake/OnEnable of what it adds held back until it returns.
        static void Build(Action build)
        {
            deferDepth++;
            busy++;
            try { build(); }
            finally
            {
                deferDepth--;
                if (deferDepth == 0)
                {
                    var list = pendingAwake.ToArray();
                    pendingAwake.Clear();
                    foreach (MonoBehaviour b in list) { b.pendingAwake = false; Refresh(b); }
                }
                busy--;
            }
            AfterWork();
        }

        // ---- destruction ----
        internal static void Destroy(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (!(obj is GameObject) && !(obj is Component)) { obj.destroyed = true; return; }
            if (!pendingDestroy.Contains(obj)) pendingDestroy.Add(obj);
            AfterWork();
        }

        static void ProcessDestroy()
        {
            while (pendingDestroy.Count > 0)
            {
                var list = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in list) DestroyNow(o);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                var list = new List<GameObject>();
                Collect(go, list);
                foreach (GameObject g in list)
                    foreach (Component c in g.components.ToArray())
                        if (c is MonoBehaviour b && b.enabledState) { b.enabledState = false; Call(b, "OnDisable"); }
                foreach (GameObject g in list)
                {
                    StopCoroutines(c => ReferenceEquals(c.owner.go, g));
                    foreach (Component c in g.components.ToArray())
                    {
                        if (c is MonoBehaviour b)
                        {
                            if (b.awoken) Call(b, "OnDestroy");
                            behaviours.Remove(b);
                        }
                        c.destroyed = true;
                    }
                    g.destroyed = true;
                    objects.Remove(g);
                }
                go.transform._parent?.children.Remove(go.transform);
            }
            else if (obj is Component comp)
            {
                if (comp is Transform) return;   // a transform goes with its object
                if (comp is MonoBehaviour b)
                {
                    if (b.enabledState) { b.enabledState = false; Call(b, "OnDisable"); }
                    StopCoroutines(c => c.owner == (object)b);
                    if (b.awoken) Call(b, "OnDestroy");
                    behaviours.Remove(b);
                }
                comp.go.components.Remove(comp);
                comp.destroyed = true;
            }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.go.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        // Runs the coroutine to its next yield and records what it waits for.
        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                bool more;
                try { more = co.routine.MoveNext(); }
                catch (Exception e) { LogException(e); more = false; }
                if (co.done) return;
                if (!more) { Finish(co); return; }
                object y = co.routine.Current;
                co.wait = y;
                co.waitFrame = frameCount;
                if (y is Coroutine other)
                {
                    if (other.done) continue;
                    other.waiter = co;
                    return;
                }
                if (y is IEnumerator nested)
                {
                    var child = new Coroutine { owner = co.owner, routine = nested, waiter = co };
                    co.wait = child;
                    co.child = child;
                    coroutines.Add(child);
                    Advance(child);
                    return;   // when the child finishes it resumes this one
                }
                if (y is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
                return;
            }
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            coroutines.Remove(co);
            Coroutine waiter = co.waiter;
            if (waiter != null && !waiter.done && waiter.wait == co)
            {
                waiter.child = null;
                Advance(waiter);
            }
        }

        internal static void StopCoroutines(Predicate<Coroutine> match)
        {
            foreach (Coroutine co in coroutines.ToArray())
                if (!co.done && match(co))
                {
                    for (Coroutine c = co; c != null; c = c.child) c.done = true;
                    coroutines.Remove(co);
                }
            coroutines.RemoveAll(c => c.done);
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.waitFrame >= frameCount) continue;
                if (co.wait is WaitForEndOfFrame || co.wait is Coroutine) continue;
                if (co.wait is WaitForSeconds && Time.time + 1e-5f < co.resumeAt) continue;
                if (co.wait is CustomYieldInstruction custom && custom.keepWaiting) continue;
                Advance(co);
            }
        }

        // ---- Invoke / InvokeRepeating (scaled time) ----
        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate) =>
            invokes.Add(new InvokeEntry { owner = owner, method = method, at = Time.time + time, rate = rate });

        static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.ToArray())
            {
                if (e.owner.destroyed) { invokes.Remove(e); continue; }
                if (Time.time + 1e-5f < e.at || !invokes.Contains(e)) continue;
                if (e.rate > 0) e.at += e.rate; else invokes.Remove(e);
                // A method name the behaviour lacks is skipped silently here, while Unity logs an
                // error for it.
                Call(e.owner, e.method);
            }
        }

        // ---- scenes ----
        internal static void LoadScene(string name)
        {
            if (inFrame || busy > 0) pendingScene = name;
            else LoadNow(name);
        }

        static void LoadNow(string name)
        {
            if (!scenes.TryGetValue(name, out var build))
            {
                Debug.Log("Error: Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            busy++;
            try
            {
                ProcessDestroy();
                foreach (GameObject go in objects.ToArray())
                    if (!go.destroyed && go.transform._parent is null && !go.kept) DestroyNow(go);
                activeScene = name;
                Build(build);
                SceneManager.RaiseLoaded(new Scene(name));
            }
            finally { busy--; }
            AfterWork();
        }
    }

    public class Time
    {
        static double clock;
        static float delta, fixedDelta = 0.02f, scale = 1f;
        internal static bool inFixedStep;

        /// <summary>
        /// Inside FixedUpdate this still returns the frame clock, while Unity returns
        /// Time.fixedTime there.
        /// </summary>
        public static float time => (float)clock;
        public static float deltaTime => inFixedStep ? fixedDelta : delta;   // as Unity: fixed step inside FixedUpdate
        public static float fixedDeltaTime { get => fixedDelta; set => fixedDelta = value; }
        public static float timeScale { get => scale; set => scale = value; }

        /// <summary>
        /// Each frame advances exactly the fixed frame time times timeScale, unlike Unity, where
        /// deltaTime follows the real time the frame took.
        /// </summary>
        internal static void BeginFrame(float frameTime)
        {
            delta = frameTime * scale;
            clock += delta;
        }

        internal static void ResetClock()
        {
            clock = 0;
            delta = 0;
            fixedDelta = 0.02f;
            scale = 1f;
            inFixedStep = false;
        }
    }

    public sealed class WaitForEndOfFrame { }
    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal Coroutine waiter, child;   // the coroutine waiting for this one; the nested one this one waits for
        internal object wait;
        internal int waitFrame;
        internal float resumeAt;
        internal bool done;
    }

    public class Debug
    {
        public static void Log(object message) => Console.WriteLine(message == null ? "Null" : message.ToString());
    }

    public class Application
    {
        /// <summary>
        /// This path is settable here and lies under the application's base folder, while Unity's
        /// is read-only and chosen per platform.
        /// </summary>
        public static string persistentDataPath { get; set; } = System.IO.Path.Combine(AppContext.BaseDirectory, "PersistentData");
        public static string loadedLevelName => Engine.activeScene;
        public static string lastOpenedURL { get; private set; }   // for tests
        public static bool quitRequested { get; private set; }     // for tests

        public static void LoadLevel(string name) => SceneManager.LoadScene(name);
        /// <summary>
        /// This only records the URL and logs it, while Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { lastOpenedURL = url; Debug.Log("OpenURL: " + url); }
        /// <summary>
        /// This only sets quitRequested and logs, while Unity quits the player.
        /// </summary>
        public static void Quit() { quitRequested = true; Debug.Log("Application.Quit"); }

        internal static void ResetFlags() { lastOpenedURL = null; quitRequested = false; }
    }

    public sealed class Screen
    {
        /// <summary>
        /// Width and height are settable here and start at 1280 by 720, while Unity's are read-only
        /// and report the real screen or window.
        /// </summary>
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }

    public sealed class SystemInfo
    {
        // Stable on this machine and user; tests may set their own.
        public static string deviceUniqueIdentifier { get; set; } = Convert.ToHexString(
            System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName))).ToLowerInvariant();
    }
}

namespace UnityEngine.SceneManagement
{
    using UnityEngine.Events;

    /// <summary>
    /// Only Single exists here, while Unity also has Additive.
    /// </summary>
    public enum LoadSceneMode { Single = 0 }

    public struct Scene
    {
        readonly string _name;
        internal Scene(string name) { _name = name; }
        public string name => _name ?? "";
    }

    public class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => new Scene(Engine.activeScene);
        /// <summary>
        /// This loads at once when called outside a frame and outside a builder, and otherwise at
        /// the end of the current frame or builder, while Unity always completes the load on a
        /// later frame.
        /// </summary>
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);

        internal static void RaiseLoaded(Scene scene)
        {
            if (sceneLoaded == null) return;
            foreach (UnityAction<Scene, LoadSceneMode> handler in sceneLoaded.GetInvocationList())
            {
                try { handler(scene, LoadSceneMode.Single); }
                catch (Exception e) { Engine.LogException(e); }
            }
        }

        internal static void ClearHandlers() => sceneLoaded = null;
    }
}
