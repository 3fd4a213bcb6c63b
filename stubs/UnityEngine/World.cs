// Stand-in for the Unity engine (not Unity's code): the player loop. Life-cycle messages, coroutines,
// invokes, the frame (time, starts, physics, updates, coroutines, invokes, destroys, scene load) and
// the scenes and prefabs that the host registers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class World
    {
        internal static readonly List<GameObject> live = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<CoroutineRun> coroutines = new List<CoroutineRun>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        internal static bool loading;
        internal static string activeScene = "";
        internal static string pendingScene;
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal sealed class Invocation
        {
            internal MonoBehaviour owner;
            internal string method;
            internal float time, repeat;
        }

        internal sealed class CoroutineRun
        {
            internal MonoBehaviour owner;
            internal string methodName;
            internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
            internal readonly Coroutine handle = new Coroutine();
            internal object waitingOn;
            internal float resumeAt;
            internal int steppedFrame;
        }

        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            if (methods.TryGetValue((type, name, parameters), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
            return methods[(type, name, parameters)] = found;
        }

        /// <summary>Calls a message method by name, public or private; exceptions are logged as Unity does.</summary>
        internal static object Send(MonoBehaviour target, string method, object argument = null, bool withArgument = false)
        {
            MethodInfo m = FindMethod(target.GetType(), method, withArgument ? 1 : 0);
            if (m == null && withArgument) m = FindMethod(target.GetType(), method, 0);
            if (m == null) return null;
            try
            {
                return m.Invoke(target, m.GetParameters().Length == 1 ? new[] { argument } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        internal static void Awaken(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.awoken) return;
            mb.awoken = true;
            Send(mb, "Awake");
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Send(mb, "OnEnable");
        }

        static IEnumerable<GameObject> Subtree(GameObject root)
        {
            yield return root;
            foreach (Transform child in root.transform.children.ToArray())
                if (child.gameObject.activeSelf)
                    foreach (GameObject go in Subtree(child.gameObject)) yield return go;
        }

        internal static void ActivationChanged(GameObject root, bool nowActive)
        {
            foreach (GameObject go in Subtree(root).ToList())
                foreach (Component c in go.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb)) continue;
                    if (nowActive)
                    {
                        if (!mb.awoken) Awaken(mb);
                        else if (mb.enabled) Send(mb, "OnEnable");
                    }
                    else
                    {
                        if (mb.awoken && mb.enabled) Send(mb, "OnDisable");
                        coroutines.RemoveAll(r => r.owner == (object)mb);
                    }
                }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            CoroutineRun run = new CoroutineRun { owner = owner, methodName = name };
            run.stack.Push(routine);
            coroutines.Add(run);
            Step(run);
            return run.handle;
        }

        static bool Ready(CoroutineRun run)
        {
            switch (run.waitingOn)
            {
                case WaitForSeconds _: return Time.time >= run.resumeAt;
                case Coroutine c: return c.done;
                case WWW w: return w.isDone;
                default: return true;
            }
        }

        static void Step(CoroutineRun run)
        {
            run.steppedFrame = Time.frameCount;
            while (true)
            {
                IEnumerator top = run.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); moved = false; run.stack.Clear(); }
                if (!moved)
                {
                    if (run.stack.Count > 0) run.stack.Pop();
                    if (run.stack.Count > 0) continue;
                    run.handle.done = true;
                    coroutines.Remove(run);
                    return;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator nested) { run.stack.Push(nested); continue; }
                run.waitingOn = yielded;
                if (yielded is WaitForSeconds wait) run.resumeAt = Time.time + wait.seconds;
                return;
            }
        }

        static bool Alive(MonoBehaviour mb) => mb && mb.gameObject.activeInHierarchy;

        static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        static IEnumerable<MonoBehaviour> Behaviours() =>
            live.ToArray().Where(go => go.activeInHierarchy).SelectMany(go => go.components.ToArray()).OfType<MonoBehaviour>();

        internal static void RunFrame()
        {
            // Each frame advances by a fixed 1/fps of a second, 60 by default, not by the real
            // elapsed time as in Unity.
            int fps = Application.targetFrameRate > 0 ? Application.targetFrameRate : 60;
            Time.frameCount++;
            Time.unscaledDeltaTime = 1f / fps;
            Time.deltaTime = Time.unscaledDeltaTime * Time.timeScale;
            Time.time += Time.deltaTime;

            bool startedAny = true;
            while (startedAny)
            {
                startedAny = false;
                foreach (MonoBehaviour mb in Behaviours().ToList())
                {
                    if (mb.started || !mb.awoken || !mb.enabled || !Alive(mb)) continue;
                    mb.started = startedAny = true;
                    if (Send(mb, "Start") is IEnumerator routine) StartCoroutine(mb, routine, "Start");
                }
            }

            if (Time.timeScale > 0f)
            {
                // FixedUpdate runs exactly once per frame here, while Unity runs it on its own
                // fixed timestep, possibly several times or not at all in one frame.
                foreach (MonoBehaviour mb in Behaviours().ToList())
                    if (mb.started && mb.enabled && Alive(mb)) Send(mb, "FixedUpdate");
                Physics.Step();
            }

            foreach (GameObject go in live.ToArray())
                foreach (Component c in go.components.ToArray())
                {
                    if (!(c is Behaviour b) || !b.enabled || !b || !go.activeInHierarchy) continue;
                    if (b is MonoBehaviour mb) { if (mb.started) Send(mb, "Update"); }
                    else Guard(b.EngineUpdate);
                }

            foreach (CoroutineRun run in coroutines.ToArray())
                if (coroutines.Contains(run) && Alive(run.owner) && run.steppedFrame != Time.frameCount && Ready(run))
                    Step(run);

            foreach (Invocation inv in invokes.ToArray())
            {
                if (!invokes.Contains(inv) || Time.time < inv.time) continue;
                if (!inv.owner) { invokes.Remove(inv); continue; }
                if (inv.repeat > 0f) inv.time += inv.repeat;
                else invokes.Remove(inv);
                Send(inv.owner, inv.method);
            }

            Input.EndFrame();
            foreach (Object obj in destroyQueue.ToArray()) DestroyNow(obj);
            destroyQueue.Clear();
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                LoadSceneNow(scene);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components) MarkDestroyed(c);
                go.transform.parent?.children.Remove(go.transform);
                go.destroyed = true;
                live.Remove(go);
            }
            else if (obj is Component c)
            {
                MarkDestroyed(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void MarkDestroyed(Component c)
        {
            // No OnDestroy message is sent anywhere in this stub, while Unity calls OnDestroy on a
            // behaviour that is destroyed after it woke.
            if (c is MonoBehaviour mb)
            {
                if (mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy) Send(mb, "OnDisable");
                coroutines.RemoveAll(r => r.owner == (object)mb);
                invokes.RemoveAll(i => i.owner == (object)mb);
            }
            c.destroyed = true;
        }

        internal static void LoadSceneNow(string name)
        {
            if (!scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (GameObject go in live.ToArray())
                if (go && go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
            activeScene = name;
            EnginePlayer.SceneLoaded?.Invoke(name);
            int first = live.Count;
            loading = true;
            try { build(); }
            finally { loading = false; }
            foreach (GameObject go in live.Skip(first).ToList())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components.ToArray()) Awaken(c);
        }
    }

    /// <summary>The host's side of the engine: registers scenes and prefabs, runs frames, feeds keys.</summary>
    public static class EnginePlayer
    {
        /// <summary>Where Debug.Log, opened URLs and scene loads are written.</summary>
        public static Action<string> Output = Console.WriteLine;

        public static Action<string> SceneLoaded;

        public static bool QuitRequested { get; internal set; }

        public static string ProductVersion = "1.0";

        public static string ProductIdentifier = "com.example.driving";

        public static IEnumerable<GameObject> LiveObjects => World.live.ToArray();

        public static void RegisterScene(string name, Action build) => World.scenes[name] = build;

        /// <summary>Builds a prefab; prefabs never run, Resources.Load hands them out.</summary>
        public static void RegisterPrefab(string path, Func<GameObject> build)
        {
            int first = World.live.Count;
            World.loading = true;
            GameObject prefab;
            try { prefab = build(); }
            finally { World.loading = false; }
            foreach (GameObject go in World.live.Skip(first).ToList())
            {
                go.asset = true;
                World.live.Remove(go);
            }
            World.prefabs[path] = prefab;
        }

        public static void LoadScene(string name) => World.LoadSceneNow(name);

        public static void RunFrame() => World.RunFrame();

        public static void RunSeconds(float seconds)
        {
            int fps = Application.targetFrameRate > 0 ? Application.targetFrameRate : 60;
            for (int i = 0; i < Math.Round(seconds * fps) && !QuitRequested; i++) World.RunFrame();
        }

        /// <summary>The key is held for the next frame.</summary>
        public static void PressKey(KeyCode key) => Input.Press(key);

        /// <summary>Forgets every object, scene, prefab and timer, as a fresh start of the player.</summary>
        public static void Reset()
        {
            foreach (GameObject go in World.live.ToArray())
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            World.live.Clear();
            World.destroyQueue.Clear();
            World.coroutines.Clear();
            World.invokes.Clear();
            World.scenes.Clear();
            World.prefabs.Clear();
            World.pendingScene = null;
            World.activeScene = "";
            Physics.Clear();
            Input.EndFrame();
            Time.time = 0f;
            Time.timeScale = 1f;
            Time.frameCount = 0;
            Application.targetFrameRate = -1;
            PlayerPrefs.Reload();
            QuitRequested = false;
        }
    }
}
