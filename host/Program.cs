// The start: registers the scenes and prefabs, loads "Loading", then plays the engine's part of input,
// one command a line from standard input or the file given as the argument (see HOST.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Each input command ends with Engine.Step or Engine.Run, so frames advance after every
    /// action.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// A HostError prints only its message; any other exception prints with "failed" and the
        /// exception.
        /// </summary>
        class HostError : Exception
        {
            public HostError(string message) : base(message) { }
        }

        /// <summary>
        /// With DeclaredOnly, Invoke's walk up the base types sees each method only at the type
        /// that declares it. Touch and Send remove this flag to find inherited methods.
        /// </summary>
        const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
        /// <summary>
        /// This assembly is searched for types and used to pick out the game's own components in
        /// the screen listing.
        /// </summary>
        static readonly Assembly Game = typeof(LoadingController).Assembly;
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public static void Main(string[] args)
        {
            // Lines come from the file named by the first argument, or else from standard input.
            // Reading stops at end of input or at a line "quit".
            TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
            Boot();
            string line;
            while ((line = input.ReadLine()) != null && line.Trim() != "quit") Do(line);
        }

        public static void Boot()
        {
            // Prefabs are registered before scenes, and both before "Loading" loads; one Step then
            // runs the first frame.
            Prefabs.Register();
            Scenes.Register();
            SceneManager.LoadScene("Loading");
            Engine.Step();
        }

        /// <summary>Runs one command line; an error prints a line and the run goes on.</summary>
        public static void Do(string line)
        {
            line = line.Trim();
            // Blank lines and lines that start with # are skipped without echo.
            if (line == "" || line.StartsWith("#")) return;
            Console.WriteLine("> " + line);
            // The line is split on whitespace, keeping a double-quoted run as one word without its
            // quotes. For example, call A.b "x y" 3 becomes call, A.b, x y, 3.
            try { Command(Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Value).ToArray()); }
            catch (HostError e) { Console.WriteLine("[host] " + e.Message); }
            catch (Exception e) { Console.WriteLine("[host] " + line + " failed: " + (e is TargetInvocationException && e.InnerException != null ? e.InnerException : e)); }
        }

        static void Command(string[] w)
        {
            // Screen.width and Screen.height are integers, so the midpoint is truncated; a width
            // of 1081 gives x 540.
            Vector3 mid = new Vector3(Screen.width / 2, Screen.height / 2, 0);
            switch (w[0])
            {
                case "wait": Engine.Run(float.Parse(w[1], Inv)); break;
                case "call": Call(w[1], w.Skip(2).ToArray()); Engine.Step(); break;
                case "click": Click(w[1]); Engine.Step(); break;
                case "swipe":
                    // A swipe runs 200 pixels from the screen centre in the chosen direction.
                    Vector3 d = w[1] == "up" ? Vector3.up : w[1] == "down" ? Vector3.down : w[1] == "left" ? Vector3.left : w[1] == "right" ? Vector3.right : throw new HostError("swipe up, down, left or right");
                    Touch(mid, mid + d * 200);
                    break;
                case "touch": Touch(new Vector3(float.Parse(w[1], Inv), float.Parse(w[2], Inv), 0), new Vector3(float.Parse(w[3], Inv), float.Parse(w[4], Inv), 0)); break;
                case "tap": Touch(mid, mid); break;
                // The key name is matched against KeyCode case-insensitively.
                case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true)); Engine.Step(); break;
                case "pause":
                    // Pause sends focus loss before pause; resume reverses this order.
                    Engine.SendToAll("OnApplicationFocus", false);
                    Engine.SendToAll("OnApplicationPause", true);
                    Engine.Step();
                    break;
                case "resume":
                    Engine.SendToAll("OnApplicationPause", false);
                    Engine.SendToAll("OnApplicationFocus", true);
                    Engine.Step();
                    break;
                case "scene": SceneManager.LoadScene(w[1]); Engine.Step(); break;
                case "screen": ShowScreen(); break;
                default: throw new HostError("unknown command " + w[0]);
            }
        }

        // Live objects in hierarchy order: each root, then its children depth first.
        static IEnumerable<GameObject> Tree()
        {
            // Only roots start a walk, so each live object is listed once, after its parent.
            foreach (GameObject go in Engine.Live())
                if (go.transform.parent == null)
                    foreach (GameObject g in Below(go)) yield return g;
        }

        static IEnumerable<GameObject> Below(GameObject go)
        {
            yield return go;
            for (int i = 0; i < go.transform.childCount; i++)
                foreach (GameObject g in Below(go.transform.GetChild(i).gameObject)) yield return g;
        }

        static string PathOf(GameObject go)
        {
            // Builds the path from the root, for example "Canvas/dialog/close".
            return go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;
        }

        static (string, int) Indexed(string spec)
        {
            // "Text[2]" gives ("Text", 2); a spec without a bracketed index gives index 0.
            Match m = Regex.Match(spec, @"^(.*)\[(\d+)\]$");
            return m.Success ? (m.Groups[1].Value, int.Parse(m.Groups[2].Value)) : (spec, 0);
        }

        static Type FindType(string name)
        {
            // The game assembly is searched before this one, by simple or full name; the first
            // match wins.
            return Game.GetTypes().Concat(typeof(Program).Assembly.GetTypes()).FirstOrDefault(t => t.Name == name || t.FullName == name)
                ?? throw new HostError("no type " + name);
        }

        /// <summary>The i-th live component of that type ("Type[i]"), on active objects where there are any.</summary>
        static Component FindLive(string spec)
        {
            (string name, int index) = Indexed(spec);
            Type type = FindType(name);
            // Keeps every component the type accepts, subclasses included, in tree order. Active
            // ones are preferred, and an index past the end gives null.
            List<Component> all = Tree().SelectMany(g => g.GetComponents<Component>()).Where(type.IsInstanceOfType).ToList();
            List<Component> active = all.Where(c => c.gameObject.activeInHierarchy).ToList();
            List<Component> list = active.Count > 0 ? active : all;
            return index < list.Count ? list[index] : null;
        }

        static void Call(string spec, string[] args)
        {
            // The split is at the last dot, so the type part may be a full name containing dots,
            // as in Ns.Type[1].method.
            int dot = spec.LastIndexOf('.');
            if (dot < 0) throw new HostError("call <Type>[<i>].<method> [args]");
            string typeSpec = spec.Substring(0, dot);
            Type type = FindType(Indexed(typeSpec).Item1);
            // A non-component type gets a null target, so only static methods can match it.
            Component target = typeof(Component).IsAssignableFrom(type) ? FindLive(typeSpec) : null;
            object result = Invoke(target, type, spec.Substring(dot + 1), args);
            if (result != null) Console.WriteLine("[host] = " + result);
        }

        /// <summary>Calls the method of that name (any access, static too) whose parameters take the arguments.</summary>
        public static object Invoke(object target, Type type, string method, string[] args)
        {
            // Walks from the type up through its bases, so the most derived method is tried first.
            // For each candidate, the method name, instance needs, and argument count (at least
            // the required parameters) must fit.
            for (Type t = type; t != null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(All))
                {
                    ParameterInfo[] ps = m.GetParameters();
                    if (m.Name != method || (!m.IsStatic && target == null) || args.Length > ps.Length || args.Length < ps.Count(p => !p.IsOptional)) continue;
                    object[] values = new object[ps.Length];
                    try
                    {
                        // Missing trailing arguments take their declared defaults. If a conversion
                        // fails, the next overload is tried instead of aborting.
                        for (int i = 0; i < ps.Length; i++) values[i] = i < args.Length ? Convert(args[i], ps[i].ParameterType) : ps[i].DefaultValue;
                    }
                    catch (Exception e) when (e is FormatException || e is ArgumentException || e is InvalidCastException || e is HostError) { continue; }
                    return m.Invoke(m.IsStatic ? null : target, values);
                }
            // When no overload fits, the error adds "(no live ...)" if there was no target object.
            throw new HostError("no " + type.Name + "." + method + " taking " + string.Join(" ", args) + (target == null ? " (no live " + type.Name + ")" : ""));
        }

        static object Convert(string s, Type t)
        {
            // Converts in this order: string as is, string[] split on '|', enum by
            // case-insensitive name, component via FindLive, and anything else with ChangeType in
            // the invariant culture. For example, "1|2" becomes {"1", "2"}.
            if (t == typeof(string)) return s;
            if (t == typeof(string[])) return s.Split('|');
            if (t.IsEnum) return Enum.Parse(t, s, true);
            if (typeof(Component).IsAssignableFrom(t)) return FindLive(s) ?? throw new HostError("no live " + s);
            return System.Convert.ChangeType(s, t, Inv);
        }

        /// <summary>Presses the Button on the active object of that name ("a/b" within a, "[i]" the i-th).</summary>
        static void Click(string spec)
        {
            (string path, int index) = Indexed(spec);
            string[] parts = path.Split('/');
            List<GameObject> found = Tree().Where(g => g.activeInHierarchy && Matches(g, parts)).ToList();
            // Only active objects count, so an inactive match is never clicked.
            if (index >= found.Count) throw new HostError("no active object " + spec);
            GameObject go = found[index];
            Button button = go.GetComponents<Button>().FirstOrDefault() ?? throw new HostError(PathOf(go) + " has no Button");
            // A disabled or non-interactable button prints a note and returns, without raising an
            // error.
            if (!button.interactable || !button.isActiveAndEnabled)
            {
                Console.WriteLine("[host] " + PathOf(go) + " is not interactable");
                return;
            }
            Console.WriteLine("[click] " + PathOf(go));
            // The click goes through the Button's own pointer handler, so onClick listeners such
            // as OnClickCall run.
            button.OnPointerClick(new PointerEventData(EventSystem.current));
        }

        static bool Matches(GameObject go, string[] parts)
        {
            // The last part must equal the object's name. Each earlier part must name some
            // ancestor further up, in order, but not necessarily the direct parent; for example,
            // "a/b" also matches a/x/b.
            if (go.name != parts[parts.Length - 1]) return false;
            Transform t = go.transform.parent;
            for (int i = parts.Length - 2; i >= 0; i--)
            {
                while (t != null && t.name != parts[i]) t = t.parent;
                if (t == null) return false;
                t = t.parent;
            }
            return true;
        }

        /// <summary>What the board's touch area sends for a press at one point and a release at another.</summary>
        static void Touch(Vector3 from, Vector3 to)
        {
            // The board is the first active component, in tree order, that declares or inherits
            // onPointerDown.
            Component board = Tree().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<MonoBehaviour>())
                .FirstOrDefault(c => c.GetType().GetMethod("onPointerDown", All & ~BindingFlags.DeclaredOnly) != null)
                ?? throw new HostError("no board in scene " + SceneManager.GetActiveScene().name);
            Input.mousePosition = from;
            Send(board, "onPointerDown");
            Engine.Step();
            // A drag sends two moves, at the halfway point and at the end, each followed by a
            // frame; a tap sends none.
            if (!from.Equals(to))
                foreach (float f in new[] { 0.5f, 1f })
                {
                    Input.mousePosition = Vector3.Lerp(from, to, f);
                    Send(board, "onPointerMove");
                    Engine.Step();
                }
            Send(board, "onPointerUp");
            Send(board, "onClick");
            // After release, a tap runs one frame and a swipe runs 0.5 s.
            Engine.Run(from.Equals(to) ? Engine.FrameTime : 0.5f);
        }

        static void Send(Component c, string method)
        {
            // Only a parameterless method of that name is sent; if the component has none, nothing
            // happens.
            if (c.GetType().GetMethod(method, All & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null) Invoke(c, c.GetType(), method, new string[0]);
        }

        /// <summary>The stand-in's renderer: the scene, the open dialogs, active texts and objects with project components.</summary>
        static void ShowScreen()
        {
            // Only active objects are listed, in tree order.
            List<GameObject> shown = Tree().Where(g => g.activeInHierarchy).ToList();
            Console.WriteLine("[screen] scene " + SceneManager.GetActiveScene().name);
            List<string> dialogs = shown.SelectMany(g => g.GetComponents<Dialog>()).Select(d => d.GetType().Name).ToList();
            Console.WriteLine("[screen] dialogs: " + (dialogs.Count > 0 ? string.Join(", ", dialogs) : "none"));
            foreach (GameObject go in shown)
            {
                foreach (Text text in go.GetComponents<Text>())
                    if (text.enabled && text.color.a > 0.01f) Console.WriteLine("[screen] " + PathOf(go) + ": " + text.text.Replace("\n", "\\n"));
                foreach (Image image in go.GetComponents<Image>())
                    if (image.enabled && image.overrideSprite != null) Console.WriteLine("[screen] " + PathOf(go) + " [" + image.overrideSprite.name + "]");
                // Components count as the game's own only when they come from the game assembly
                // and have no namespace.
                List<string> own = go.GetComponents<MonoBehaviour>().Where(c => c.GetType().Namespace == null && c.GetType().Assembly == Game)
                    .Select(c => c.GetType().Name).ToList();
                Vector3 p = go.transform.position;
                // Positions are printed with at most one decimal in the invariant culture, after
                // adding 0.001; for example, 12.34 prints as 12.3.
                if (own.Count > 0) Console.WriteLine(string.Format(Inv, "[screen] {0} ({1:0.#}, {2:0.#}) {3}", PathOf(go), p.x + 0.001f, p.y + 0.001f, string.Join(" ", own)));
            }
        }
    }
}
