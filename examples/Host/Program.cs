// Host: loads a scene, then runs the commands read from standard input (the README lists them).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public static int Main(string[] args)
        {
            string data = null;
            string scene = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length)
                    data = args[++i];
                else
                    scene = args[i];
            }
            if (scene == null)
            {
                Console.WriteLine("usage: Host [--data DIR] SCENE");
                return 1;
            }
            HostApp.Setup(data);
            Engine.Start(scene);
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                try
                {
                    Run(Split(line));
                }
                catch (Exception e)
                {
                    while (e is TargetInvocationException && e.InnerException != null)
                        e = e.InnerException;
                    Say("error " + line + ": " + e.GetType().Name + ": " + e.Message);
                }
            }
            PlayerPrefs.Save();
            return 0;
        }

        static void Say(string text)
        {
            Engine.Output.WriteLine(text);
        }

        static void Run(List<string> a)
        {
            string cmd = a[0];
            switch (cmd)
            {
                case "wait":
                    Engine.Run(Float(Arg(a, 1)));
                    break;
                case "tap":
                    Press(Need(Arg(a, 1)));
                    Release();
                    break;
                case "press":
                    Press(Need(Arg(a, 1)));
                    break;
                case "release":
                    if (a.Count > 1)
                        Need(a[1]);
                    Release();
                    break;
                case "drag":
                    Drag(Need(Arg(a, 1)), Need(Arg(a, 2)), a.Count > 3 ? Float(a[3]) : 0);
                    break;
                case "show":
                    Engine.Log("show " + Show(Need(Arg(a, 1))));
                    break;
                case "tree":
                    if (a.Count > 1)
                        Tree(Need(a[1]).transform, "");
                    else
                        foreach (GameObject root in Kit.Roots())
                            Tree(root.transform, "");
                    break;
                case "prefs":
                    Prefs();
                    break;
                case "popup":
                    if (Resources.Load<Transform>(Arg(a, 1)) == null)
                        throw new ArgumentException("no prefab " + a[1]);
                    BasePopUp.Show<BasePopUp>(a[1]);
                    Engine.Log("popup " + a[1]);
                    break;
                case "call":
                    Call(a);
                    break;
                default:
                    throw new ArgumentException("unknown command");
            }
        }

        static string Arg(List<string> a, int i)
        {
            if (i >= a.Count)
                throw new ArgumentException("missing argument");
            return a[i];
        }

        static float Float(string s)
        {
            return float.Parse(s, Inv);
        }

        static GameObject Need(string path)
        {
            GameObject go = Kit.Find(path);
            if (go == null)
                throw new ArgumentException("no object " + path);
            return go;
        }

        // Words split on blanks; "double quotes" keep a word with blanks ("" is an empty word).
        static List<string> Split(string line)
        {
            List<string> words = new List<string>();
            StringBuilder sb = null;
            bool quoted = false;
            foreach (char c in line)
            {
                if (c == '"')
                {
                    quoted = !quoted;
                    sb = sb ?? new StringBuilder();
                }
                else if (char.IsWhiteSpace(c) && !quoted)
                {
                    if (sb != null)
                        words.Add(sb.ToString());
                    sb = null;
                }
                else
                    (sb = sb ?? new StringBuilder()).Append(c);
            }
            if (sb != null)
                words.Add(sb.ToString());
            return words;
        }

        // Pointer -----------------------------------------------------------------------------------------------

        static void Press(GameObject go)
        {
            Engine.PointerDown(go, Kit.ScreenPoint(go));
            Engine.Step();
        }

        static void Release()
        {
            Engine.PointerUp();
            Engine.Step();
        }

        // Press on `go`, move onto `to` over 1 s, scrub `to`'s box row by row for `seconds`, release.
        static void Drag(GameObject go, GameObject to, float seconds)
        {
            Vector2 from = Kit.ScreenPoint(go);
            Engine.PointerDown(go, from);
            Engine.Step();
            Vector2 target = Kit.ScreenPoint(to);
            for (int i = 1; i <= 30; i++)
            {
                Engine.PointerMove(Vector2.Lerp(from, target, i / 30f));
                Engine.Step();
            }
            int frames = Mathf.RoundToInt(seconds * 30);
            if (frames > 0)
                Scrub(Kit.ScreenPoint(to), Kit.ScreenHalfSize(to), target, frames);
            Release();
        }

        static void Scrub(Vector2 centre, Vector2 half, Vector2 start, int frames)
        {
            // A serpentine over the box, rows at most 40 px apart, walked there and back at an even pace.
            int rows = Mathf.Max(2, Mathf.CeilToInt(half.y * 2 / 40f) + 1);
            List<Vector2> path = new List<Vector2> { start };
            for (int r = 0; r < rows; r++)
            {
                float y = centre.y + half.y - 2 * half.y * r / (rows - 1);
                float x0 = r % 2 == 0 ? centre.x - half.x : centre.x + half.x;
                path.Add(new Vector2(x0, y));
                path.Add(new Vector2(2 * centre.x - x0, y));
            }
            float length = 0;
            for (int i = 1; i < path.Count; i++)
                length += Vector2.Distance(path[i - 1], path[i]);
            int passes = Mathf.Max(1, Mathf.FloorToInt(frames * 15f / Mathf.Max(length, 1)));
            for (int f = 1; f <= frames; f++)
            {
                float d = length * passes * f / frames;
                int pass = Mathf.Min((int)(d / Mathf.Max(length, 1)), passes - 1);
                d -= pass * length;
                if (pass % 2 == 1)
                    d = length - d;
                Engine.PointerMove(Along(path, d));
                Engine.Step();
            }
        }

        static Vector2 Along(List<Vector2> path, float d)
        {
            for (int i = 1; i < path.Count; i++)
            {
                float seg = Vector2.Distance(path[i - 1], path[i]);
                if (d <= seg && seg > 0)
                    return Vector2.Lerp(path[i - 1], path[i], d / seg);
                d -= seg;
            }
            return path[path.Count - 1];
        }

        // Looking ----------------------------------------------------------------------------------------------

        static string Show(GameObject go)
        {
            Transform t = go.transform;
            StringBuilder sb = new StringBuilder(Path(t));
            sb.Append(go.activeInHierarchy ? " active" : go.activeSelf ? " inactive(parent)" : " inactive");
            sb.Append(string.Format(Inv, " pos ({0:0.00},{1:0.00}) scale ({2:0.00},{3:0.00})", t.position.x, t.position.y,
                t.localScale.x, t.localScale.y));
            sb.Append(" | ").Append(Components(go));
            return sb.ToString();
        }

        static string Components(GameObject go)
        {
            return string.Join(", ", go.GetComponents<Component>().Where(c => !(c is Transform)).Select(c => c.Summary()));
        }

        static string Path(Transform t)
        {
            return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
        }

        static void Tree(Transform t, string indent)
        {
            if (!t.gameObject.activeInHierarchy)
                return;
            string comps = Components(t.gameObject);
            Say(indent + t.name + (comps.Length > 0 ? "  [" + comps + "]" : ""));
            for (int i = 0; i < t.childCount; i++)
                Tree(t.GetChild(i), indent + "  ");
        }

        // PlayerPrefs as saved (the stand-in's file: key, tab, kind, tab, value), one "key = value" a line.
        static void Prefs()
        {
            PlayerPrefs.Save();
            Say("prefs:");
            string file = System.IO.Path.Combine(Engine.DataPath, "PlayerPrefs.txt");
            if (File.Exists(file))
                foreach (string l in File.ReadAllLines(file))
                    Say("  " + string.Join(" = ", l.Split('\t').Where((p, i) => i != 1)));
        }

        // call PATH METHOD [ARGS] / call TYPE.METHOD [ARGS] ---------------------------------------------------

        static void Call(List<string> a)
        {
            string first = Arg(a, 1);
            GameObject go = Kit.Find(first);
            List<object> targets = new List<object>();
            string method;
            List<string> args;
            if (go != null)
            {
                method = Arg(a, 2);
                args = a.Skip(3).ToList();
                targets.AddRange(go.GetComponents<Component>().Where(c => c.GetType().Assembly == typeof(LoadingStudio).Assembly));
            }
            else
            {
                int dot = first.LastIndexOf('.');
                if (dot <= 0)
                    throw new ArgumentException("no object or TYPE.METHOD " + first);
                Type type = typeof(LoadingStudio).Assembly.GetType(first.Substring(0, dot));
                if (type == null)
                    throw new ArgumentException("no type " + first.Substring(0, dot));
                method = first.Substring(dot + 1);
                args = a.Skip(2).ToList();
                targets.Add(type);
            }
            foreach (object target in targets)
            {
                Type type = target as Type ?? target.GetType();
                foreach (MethodInfo m in type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static))
                {
                    if (m.Name != method || m.ContainsGenericParameters)
                        continue;
                    if (PassesLock(m))
                        throw new ArgumentException("the locks stay in force: no call unlocks or reaches a locked page");
                    object[] values = Values(m.GetParameters(), args);
                    if (values == null)
                        continue;
                    object self = m.IsStatic ? null : target is Type ? FirstOf(type) : target;
                    object result = m.Invoke(self, values);
                    Result(m, self, result);
                    return;
                }
            }
            throw new ArgumentException("no method " + method + " taking " + args.Count + " argument(s)");
        }

        // A call that would unlock a level or an item (reading the unlock state is fine), or run a page that a level
        // lock covers.
        static bool PassesLock(MethodInfo m)
        {
            Type t = m.DeclaringType;
            bool unlocks = t == typeof(UnlockManager) || t == typeof(Messenger) || t == typeof(ScenLockedController) || m.Name.Contains("Unlock");
            return (unlocks && !m.Name.StartsWith("Get")) || UnityEngine.Object.FindObjectOfType<ScenLockedController>() != null;
        }

        static object FirstOf(Type type)
        {
            foreach (GameObject root in Kit.Roots())
                foreach (Component c in root.GetComponentsInChildren<Component>(true))
                    if (type.IsInstanceOfType(c))
                        return c;
            // A plain class: its static instance (UnlockManager.instance).
            foreach (PropertyInfo p in type.GetProperties(BindingFlags.Public | BindingFlags.Static))
                if (p.PropertyType == type && p.GetIndexParameters().Length == 0 && p.GetValue(null) != null)
                    return p.GetValue(null);
            foreach (FieldInfo f in type.GetFields(BindingFlags.Public | BindingFlags.Static))
                if (f.FieldType == type && f.GetValue(null) != null)
                    return f.GetValue(null);
            throw new ArgumentException("no " + type.Name + " in the scene");
        }

        static void Result(MethodInfo m, object self, object result)
        {
            if (result is IEnumerator routine && self is MonoBehaviour mb)
            {
                mb.StartCoroutine(routine);
                Engine.Log("call " + m.Name + ": coroutine started");
            }
            else if (m.ReturnType != typeof(void))
            {
                UnityEngine.Object obj = result as UnityEngine.Object;
                Engine.Log("result " + (obj != null ? obj.name + " (" + obj.GetType().Name + ")" : result == null ? "null"
                    : Convert.ToString(result, Inv)));
            }
        }

        // The arguments parsed to the parameters; missing ones take their default; null when they do not fit.
        static object[] Values(ParameterInfo[] ps, List<string> args)
        {
            if (args.Count > ps.Length)
                return null;
            object[] values = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
            {
                Type pt = ps[i].ParameterType;
                if (i >= args.Count)
                    values[i] = ps[i].HasDefaultValue ? ps[i].DefaultValue : pt.IsValueType ? Activator.CreateInstance(pt) : null;
                else if (!Parse(args[i], pt, out values[i]))
                    return null;
            }
            return values;
        }

        static bool Parse(string s, Type t, out object value)
        {
            value = null;
            if (t == typeof(string))
                value = s;
            else if (t == typeof(int) && int.TryParse(s, NumberStyles.Integer, Inv, out int i))
                value = i;
            else if (t == typeof(float) && float.TryParse(s, NumberStyles.Float, Inv, out float f))
                value = f;
            else if (t == typeof(bool) && bool.TryParse(s, out bool b))
                value = b;
            else if (t.IsEnum && Enum.TryParse(t, s, out object e))
                value = e;
            else if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                // only objects active in the hierarchy, as taps take them
                GameObject go = Kit.Find(s);
                if (go != null && go.activeInHierarchy)
                    value = t == typeof(GameObject) ? go : go.GetComponent(t);
            }
            return value != null;
        }
    }
}
