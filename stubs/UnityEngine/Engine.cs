// Stand-in for Unity's player loop (engine, not rebuilt): the static entry for host and tests; lifecycle calls by
// reflection, coroutines, Invoke timers, pending destroys, scene and prefab builders, the log.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Engine
    {
        /// <summary>
        /// Every frame advances time by exactly 1/30 s, so Run(1) is 30 frames and Run(0.01) rounds
        /// to none. Unity measures real frame time, and this loop also never calls FixedUpdate.
        /// </summary>
        internal const float Delta = 1f / 30f;
        internal static List<GameObject> s_roots = new List<GameObject>();
        internal static List<Component> s_live = new List<Component>();
        internal static List<Coroutine> s_routines = new List<Coroutine>();
        internal static List<Pending> s_invokes = new List<Pending>();
        internal static List<KeyValuePair<Object, double>> s_destroys = new List<KeyValuePair<Object, double>>();
        internal static List<AsyncOperation> s_loads = new List<AsyncOperation>();
        internal static int s_building, s_assetBuild;
        internal static string s_scene = "";
        static readonly Dictionary<string, Action> s_sceneBuilders = new Dictionary<string, Action>();
        static readonly Dictionary<string, Func<GameObject>> s_prefabBuilders = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> s_prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
        static string s_dataPath;

        internal class Pending { public MonoBehaviour owner; public string method; public double due; public float rate; }

        public static TextWriter Output = Console.Out;
        public static List<string> Lines = new List<string>();

        public static void Log(string text)
        {
            string line = Time.time.ToString("0.00", CultureInfo.InvariantCulture) + " " + text;
            Output.WriteLine(line);
            Lines.Add(line);
        }

        // Application.persistentDataPath; default: a folder beside the working directory.
        public static string DataPath
        {
            get
            {
                if (s_dataPath == null)
                {
                    string cwd = Directory.GetCurrentDirectory();
                    // For a working directory named game this gives a sibling folder game-data,
                    // whereas Unity's persistentDataPath is a per-user folder chosen by the
                    // platform.
                    s_dataPath = Path.Combine(Path.GetDirectoryName(cwd) ?? cwd, Path.GetFileName(cwd) + "-data");
                }
                return s_dataPath;
            }
            set { s_dataPath = value; PlayerPrefs.Load(); }
        }

        public static void RegisterScene(string name, Action build) { s_sceneBuilders[name] = build; }
        public static void RegisterPrefab(string name, Func<GameObject> build) { s_prefabBuilders[name] = build; }

        public static void Start(string scene)
        {
            if (!s_sceneBuilders.ContainsKey(scene)) throw new ArgumentException("no scene " + scene);
            LoadNow(scene);
        }

        public static void Run(float seconds)
        {
            int n = (int)Math.Round(seconds * 30);
            for (int i = 0; i < n; i++) Step();
        }

        // Destroys every object (kept and asset ones too), rewinds time, reloads PlayerPrefs; keeps the builders.
        public static void Reset()
        {
            var all = new List<GameObject>(s_roots);
            all.AddRange(s_prefabs.Values);
            foreach (var go in all) foreach (var t in go.GetComponentsInChildren<Transform>(true)) Mark(t.gameObject);
            foreach (var c in s_live) c.m_destroyed = true;
            s_roots.Clear(); s_live.Clear(); s_routines.Clear(); s_invokes.Clear(); s_destroys.Clear(); s_loads.Clear(); s_prefabs.Clear();
            s_building = s_assetBuild = 0;
            Time.s_time = 0; Time.s_frame = 0;
            s_scene = "";
            // Random always restarts from seed 0, so runs repeat exactly, while Unity seeds its
            // generator differently at each start.
            Random.s_rng = new System.Random(0);
            RenderTexture.active = null;
            PlayerPrefs.Load();
            Lines.Clear();
            ResetPointer();
        }

        static void Mark(GameObject go)
        {
            go.m_destroyed = true;
            foreach (var c in go.m_components) c.m_destroyed = true;
        }

        // One frame: time, Start of new components, pointer input, Update, coroutines, Invokes, LateUpdate,
        // end-of-frame coroutines, due destroys, then scene loads.
        public static void Step()
        {
            Time.s_time += Delta;
            Time.s_frame++;
            RunStarts();
            DispatchPointer();
            foreach (var c in s_live.ToArray()) if (c.m_started && Enabled(c)) Call(c, "Update");
            StepRoutines(false);
            foreach (var p in s_invokes.ToArray())
            {
                if (!p.owner || !p.owner.gameObject.activeInHierarchy) { s_invokes.Remove(p); continue; }
                if (Time.s_time + 1e-6 < p.due) continue;
                if (p.rate > 0) p.due += p.rate; else s_invokes.Remove(p);
                var m = FindMethod(p.owner.GetType(), p.method, 0);
                if (m != null) Invoke(p.owner, m, null);
            }
            foreach (var c in s_live.ToArray()) if (c.m_started && Enabled(c)) Call(c, "LateUpdate");
            StepRoutines(true);
            // Pending destroys run after the end-of-frame coroutines, so those coroutines still
            // see objects that Unity would have removed before rendering.
            foreach (var d in s_destroys.ToArray())
            {
                if (d.Value > Time.s_time + 1e-6) continue;
                s_destroys.Remove(d);
                DestroyNow(d.Key);
            }
            // While activation is held, progress sits at 0.9 as in Unity. Once allowed, the scene
            // is replaced at the end of the very frame the load was queued in, whereas Unity's
            // asynchronous loads finish in a later frame.
            foreach (var op in s_loads.ToArray())
            {
                if (!op.allowSceneActivation) { op.m_progress = 0.9f; continue; }
                s_loads.Remove(op);
                LoadNow(op.m_scene);
                op.m_progress = 1;
            }
            s_live.RemoveAll(c => c.m_destroyed);
            s_routines.RemoveAll(co => co.m_done);
        }

        static void RunStarts()
        {
            for (bool any = true; any;)
            {
                any = false;
                foreach (var c in s_live.ToArray())
                {
                    if (!c.m_startQueued || c.m_started || !Enabled(c)) continue;
                    c.m_started = true;
                    any = true;
                    var e = Call(c, "Start") as IEnumerator;
                    if (e != null && c is MonoBehaviour) ((MonoBehaviour)c).StartCoroutine(e);
                }
            }
        }

        static bool Enabled(Component c) => !c.m_destroyed && c.m_onEnable && c.m_gameObject.activeInHierarchy;

        // ---- lifecycle ----
        internal static void Activate(GameObject go)
        {
            if (s_building > 0 || go.m_asset || !go.activeInHierarchy) return;
            foreach (var c in go.m_components.ToArray()) Wake(c);
            foreach (var child in go.transform.m_children.ToArray()) Activate(child.gameObject);
        }

        // Awake, then OnEnable (and a queued Start) when the component is enabled on an active object of the scene.
        internal static void Wake(Component c)
        {
            GameObject go = c.m_gameObject;
            if (s_building > 0 || go.m_asset || c.m_destroyed || !go.activeInHierarchy) return;
            if (!c.m_awoken) { c.m_awoken = true; Call(c, "Awake"); }
            var b = c as Behaviour;
            if (c.m_destroyed || c.m_onEnable || !go.activeInHierarchy || (b != null && !b.enabled)) return;
            c.m_onEnable = true;
            c.m_startQueued = true;
            Call(c, "OnEnable");
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var c in go.m_components.ToArray())
            {
                if (c.m_onEnable) { c.m_onEnable = false; Call(c, "OnDisable"); }
                Stop(c);
            }
            foreach (var child in go.transform.m_children.ToArray()) if (child.gameObject.m_activeSelf) Deactivate(child.gameObject);
        }

        static void Stop(Component c)
        {
            foreach (var co in s_routines) if (co.m_owner == c) co.m_done = true;
            s_invokes.RemoveAll(p => p.owner == c);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            var go = obj as GameObject;
            var comp = obj as Component;
            if (go != null)
            {
                if (go.activeInHierarchy) Deactivate(go);
                var all = go.GetComponentsInChildren<Transform>(true);
                foreach (var t in all) foreach (var c in t.gameObject.m_components.ToArray()) if (c.m_awoken && !c.m_destroyed) Call(c, "OnDestroy");
                foreach (var t in all) { Mark(t.gameObject); foreach (var c in t.gameObject.m_components) Stop(c); }
                if (go.transform.m_parent != null) go.transform.m_parent.m_children.Remove(go.transform);
                s_roots.Remove(go);
            }
            else if (comp != null)
            {
                // Destroying a Transform is silently ignored here. Unity refuses it too, but logs
                // an error.
                if (comp is Transform) return;
                if (comp.m_onEnable) { comp.m_onEnable = false; Call(comp, "OnDisable"); }
                if (comp.m_awoken) Call(comp, "OnDestroy");
                comp.m_destroyed = true;
                comp.m_gameObject.m_components.Remove(comp);
                Stop(comp);
            }
            else obj.m_destroyed = true;
        }

        // Calls a lifecycle method: the most derived declaration of that name without parameters, private or not.
        internal static object Call(Component c, string name)
        {
            MethodInfo m = FindMethod(c.GetType(), name, 0);
            return m == null ? null : Invoke(c, m, null);
        }

        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            string key = type.FullName + ":" + name + ":" + args;
            MethodInfo found;
            if (s_methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && t != typeof(Object) && found == null; t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == args && !m.ContainsGenericParameters) { found = m; break; }
                }
            }
            return s_methods[key] = found;
        }

        // Exceptions of game code are logged and the frame goes on, as in Unity.
        internal static object Invoke(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { LogException(e.InnerException); return null; }
        }

        internal static void LogException(Exception e)
        {
            // Only the first stack-trace line is kept, where Unity's console shows the whole
            // trace.
            string at = (e.StackTrace ?? "").Split('\n')[0].Trim();
            Log("exception " + e.GetType().Name + ": " + e.Message + " " + at);
        }

        internal static void SendMessage(GameObject go, string method)
        {
            bool any = false;
            foreach (var c in go.m_components.ToArray())
            {
                if (!(c is MonoBehaviour)) continue;
                MethodInfo m = FindMethod(c.GetType(), method, 0);
                if (m != null) { Invoke(c, m, null); any = true; }
            }
            if (!any) Log("SendMessage " + method + " has no receiver!");
        }

        // ---- coroutines ----
        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { m_owner = owner, m_root = routine };
            co.m_stack.Push(routine);
            s_routines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            while (!co.m_done)
            {
                IEnumerator top = co.m_stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { LogException(e); co.m_done = true; return; }
                if (co.m_done) return;
                if (!more)
                {
                    co.m_stack.Pop();
                    if (co.m_stack.Count == 0) co.m_done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator && !(y is CustomYieldInstruction)) { co.m_stack.Push((IEnumerator)y); continue; }
                co.m_wait = y;
                co.m_frame = Time.s_frame;
                var w = y as WaitForSeconds;
                if (w != null) co.m_until = Time.s_time + w.m_seconds;
                return;
            }
        }

        static void StepRoutines(bool endOfFrame)
        {
            foreach (var co in s_routines.ToArray())
            {
                if (co.m_done) continue;
                if (!co.m_owner) { co.m_done = true; continue; }
                object y = co.m_wait;
                if (endOfFrame != (y is WaitForEndOfFrame)) continue;
                if (!endOfFrame && !Ready(co, y)) continue;
                Advance(co);
            }
        }

        static bool Ready(Coroutine co, object y)
        {
            if (co.m_frame == Time.s_frame) return false;
            if (y is WaitForSeconds) return Time.s_time + 1e-6 >= co.m_until;
            if (y is AsyncOperation) return ((AsyncOperation)y).isDone;
            if (y is CustomYieldInstruction) return !((CustomYieldInstruction)y).keepWaiting;
            if (y is Coroutine) return ((Coroutine)y).m_done;
            return true;
        }

        // ---- scenes and prefabs ----
        static void LoadNow(string scene)
        {
            Action build;
            if (!s_sceneBuilders.TryGetValue(scene, out build)) { Log("Scene '" + scene + "' couldn't be loaded"); return; }
            foreach (var go in s_roots.ToArray()) if (!go.m_keep) DestroyNow(go);
            s_scene = scene;
            Log("scene " + scene);
            s_building++;
            try { build(); }
            finally { s_building--; }
            foreach (var go in s_roots.ToArray()) Activate(go);
        }

        // A registered prefab, built once as an asset (outside the scene, no lifecycle calls).
        internal static GameObject Prefab(string name)
        {
            GameObject go;
            if (s_prefabs.TryGetValue(name, out go) && go) return go;
            Func<GameObject> build;
            if (!s_prefabBuilders.TryGetValue(name, out build)) return null;
            s_assetBuild++;
            try { go = build(); }
            finally { s_assetBuild--; }
            foreach (var t in go.GetComponentsInChildren<Transform>(true)) { t.gameObject.m_asset = true; s_roots.Remove(t.gameObject); }
            return s_prefabs[name] = go;
        }
    }
}
