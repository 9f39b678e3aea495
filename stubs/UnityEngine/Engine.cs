// Stand-in for the engine's player loop, scene loading and Time (UnityEngine): the player and the
// tests drive frames with a fixed step; scenes come from a registry that the player fills.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal sealed class Timer { public float at; public Action action; }

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly HashSet<GameObject> known = new HashSet<GameObject>();
        static readonly List<MonoBehaviour> live = new List<MonoBehaviour>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly List<Timer> later = new List<Timer>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static string pendingScene;
        static AsyncOperation pendingOp;
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        /// <summary>Runs after each frame's scripts with the frame's scaled step (the tween stand-in hooks it).</summary>
        public static event Action<float> Stepped;
        /// <summary>Raised by Reset, so that stand-ins with their own clocks drop what they run.</summary>
        public static event Action Resetting;
        /// <summary>Every exception a script threw in the loop; the engine logs them and goes on.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        public static string ActiveScene { get; private set; }

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        internal static void Register(GameObject g) { if (known.Add(g)) objects.Add(g); }
        internal static IEnumerable<GameObject> AllObjects() { return objects.Where(g => !g.destroyed).ToArray(); }
        public static IEnumerable<GameObject> Roots { get { return AllObjects().Where(g => g.transform.parent == null); } }
        internal static void Live(MonoBehaviour m) { if (!live.Contains(m)) live.Add(m); }
        internal static void QueueDestroy(Object o) { if (!doomed.Contains(o)) doomed.Add(o); }
        internal static void Later(float t, Action a) { later.Add(new Timer { at = Time.time + t, action = a }); }

        /// <summary>Calls a script's own method by name (public or not), with one argument where it takes one.</summary>
        public static object Call(object target, string name, object arg, bool mustExist = false)
        {
            Type type = target.GetType();
            string key = type.FullName + ":" + name;
            MethodInfo m;
            if (!methods.TryGetValue(key, out m))
            {
                for (Type t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => arg == null ? x.GetParameters().Length : -x.GetParameters().Length).FirstOrDefault();
                methods[key] = m;
            }
            if (m == null)
            {
                if (mustExist) Debug.LogError("Method " + name + " not found on " + type.Name);
                return null;
            }
            try
            {
                return m.Invoke(m.IsStatic ? null : target, m.GetParameters().Length == 1 ? new[] { arg } : null);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
                return null;
            }
        }

        internal static void Report(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        public static void LoadScene(string name)
        {
            pendingScene = name;
        }
        internal static AsyncOperation LoadSceneAsync(string name)
        {
            pendingScene = name;
            return pendingOp = new AsyncOperation();
        }

        /// <summary>Loads a registered scene at once: what is not kept is destroyed, the scene's roots are built.</summary>
        public static void OpenScene(string name)
        {
            Action build;
            if (!scenes.TryGetValue(name, out build)) { Debug.LogError("Scene '" + name + "' is not registered"); return; }
            foreach (GameObject g in Roots.ToArray()) if (!g.keep) DestroyNow(g);
            ActiveScene = name;
            build();
        }

        /// <summary>One frame of the fixed step: 1/Application.targetFrameRate when set, else 1/30 s.</summary>
        public static void Step()
        {
            // Unity measures deltaTime from the real time a frame took; here every frame advances
            // by the same amount, so at targetFrameRate 60 each Step adds 1/60 s (about 0.0167)
            // times timeScale to Time.time, however long the frame really took.
            float dt = Application.targetFrameRate > 0 ? 1f / Application.targetFrameRate : 1f / 30f;
            Time.Advance(dt);
            foreach (MonoBehaviour m in Running())
            {
                if (m.started) continue;
                m.started = true;
                Call(m, "Start", null);
            }
            foreach (MonoBehaviour m in Running()) if (m.started) Call(m, "Update", null);
            foreach (MonoBehaviour m in live.Where(x => !x.destroyed && x.go.activeInHierarchy).ToArray())
            {
                foreach (Coroutine c in m.coroutines.ToArray())
                {
                    if (c.done || !Ready(c)) continue;
                    Advance(c);
                }
            }
            foreach (MonoBehaviour m in Running()) if (m.started) Call(m, "LateUpdate", null);
            foreach (Timer t in later.ToArray())
                if (Time.time >= t.at) { later.Remove(t); t.action(); }
            try { Stepped?.Invoke(Time.deltaTime); } catch (Exception e) { Report(e); }
            while (doomed.Count > 0)
            {
                Object o = doomed[0];
                doomed.RemoveAt(0);
                DestroyNow(o);
            }
            live.RemoveAll(m => m.destroyed);
            objects.RemoveAll(g => g.destroyed && known.Remove(g));
            if (pendingScene != null)
            {
                string s = pendingScene;
                pendingScene = null;
                OpenScene(s);
                // Unity's async load fills progress over several frames; here progress stays 0
                // until the end of the Step that opens the scene, and then isDone and progress 1
                // are set together.
                if (pendingOp != null) { pendingOp.isDone = true; pendingOp.progress = 1; pendingOp = null; }
            }
        }

        /// <summary>Runs frames until the given game time has passed.</summary>
        public static void Run(float seconds)
        {
            float end = Time.time + seconds;
            while (Time.time < end) Step();
        }

        /// <summary>Sends OnApplicationPause to every running script, as the phone does on leaving and coming back.</summary>
        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour m in Running()) Call(m, "OnApplicationPause", paused);
        }

        static MonoBehaviour[] Running()
        {
            return live.Where(m => m.live && !m.destroyed && m.enabled && m.go.activeInHierarchy).ToArray();
        }

        static bool Ready(Coroutine c)
        {
            object w = c.waitingOn;
            if (w == null) return true;
            if (w is WaitForSeconds) return Time.time >= c.waitUntil;
            if (w is Coroutine) return ((Coroutine)w).done;
            if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
            return true;
        }

        internal static void Advance(Coroutine c)
        {
            c.waitingOn = null;
            while (!c.done && c.stack.Count > 0)
            {
                IEnumerator top = c.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Report(e); c.done = true; break; }
                if (!moved) { c.stack.Pop(); continue; }
                object cur = top.Current;
                if (cur is WaitForSeconds) { c.waitingOn = cur; c.waitUntil = Time.time + ((WaitForSeconds)cur).seconds; return; }
                if (cur is Coroutine || cur is AsyncOperation) { c.waitingOn = cur; return; }
                if (cur is IEnumerator) { c.stack.Push((IEnumerator)cur); continue; }
                return;
            }
            c.done = true;
            c.owner.coroutines.Remove(c);
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            GameObject g = o as GameObject;
            if (g != null)
            {
                foreach (Transform child in g.transform.children.ToArray()) DestroyNow(child.go);
                foreach (Component c in g.components.ToArray().Reverse()) if (!(c is Transform)) DestroyNow(c);
                if (g.transform.parentT != null) g.transform.parentT.children.Remove(g.transform);
                g.transform.destroyed = g.destroyed = true;
                return;
            }
            Component comp = (Component)o;
            if (comp is Transform && !comp.go.destroyed) { DestroyNow(comp.go); return; }
            var m = comp as MonoBehaviour;
            if (m != null)
            {
                m.Sleep();
                m.StopAllCoroutines();
                if (m.awoken) Call(m, "OnDestroy", null);
            }
            comp.destroyed = true;
            if (!(comp is Transform)) comp.go.components.Remove(comp);
        }

        /// <summary>Back to a bare engine (tests start each class from here).</summary>
        public static void Reset()
        {
            foreach (GameObject g in Roots.ToArray()) DestroyNow(g);
            objects.Clear(); known.Clear(); live.Clear(); doomed.Clear(); later.Clear(); Exceptions.Clear();
            pendingScene = null; pendingOp = null;
            Resetting?.Invoke();
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale = 1f;
        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        /// <summary>
        /// Ignored here: the scene opens at the end of the frame either way, whereas Unity holds
        /// such a load at progress 0.9 with isDone false while this is false.
        /// </summary>
        public bool allowSceneActivation = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }
    }
}
