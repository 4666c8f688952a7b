// Stand-in for the Unity engine's player loop (no such class in the engine): the frame clock, the
// lifecycle messages by name (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy,
// OnApplicationPause, OnApplicationFocus), coroutines, Invokes, layout, end-of-frame coroutines,
// destroys and scene loads, and the registries of scene builders and resources that the host fills.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>What the engine asks once a frame, after the updates, of layout components.</summary>
    public interface IEngineLayout
    {
        void DoLayout();
    }

    public static class Engine
    {
        /// <summary>
        /// Unity measures each frame's real length, but here every Step hands Time.Advance exactly
        /// this much. So Run(0.5f) rounds 0.5 / (1/60) to 30 frames, and Run(0) still runs one.
        /// </summary>
        public const float FrameTime = 1f / 60f;

        internal static readonly List<GameObject> all = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        internal static string pendingScene;
        internal static bool atFrameEnd;
        static int building;

        internal class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float at;
        }

        /// <summary>The host's part: what a scene of that name holds, built when it loads.</summary>
        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        /// <summary>The host's part: an asset or prefab that Resources.Load finds under that path.</summary>
        public static void RegisterResource(string path, Object asset) { resources[path] = asset; }

        public static bool HasScene(string name) { return scenes.ContainsKey(name); }

        /// <summary>A prefab: an object outside every scene that never wakes; Instantiate makes live copies.</summary>
        public static GameObject NewPrefab(string name)
        {
            GameObject go = new GameObject(name);
            go.isAsset = true;
            return go;
        }

        /// <summary>Builds objects as a scene does: every field is set before any of them wakes.</summary>
        public static void Build(Action build)
        {
            building++;
            try { build(); }
            finally { building--; }
            if (building == 0)
                foreach (GameObject go in all.ToArray()) Refresh(go);
        }

        public static IEnumerable<GameObject> Live()
        {
            foreach (GameObject go in all.ToArray())
                if (!go.destroyed && !go.transform.root.gameObject.isAsset) yield return go;
        }

        /// <summary>Runs frames for that many seconds of the frame clock.</summary>
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames; i++) Step();
        }

        /// <summary>One frame: Start for new components, Update, coroutines, Invokes, layout, destroys, scene load.</summary>
        public static void Step()
        {
            Time.Advance(FrameTime);
            Input.BeginFrame();
            List<Component> live = LiveBehaviours();
            foreach (Component c in live)
                if (!c.started && IsRunning(c)) { c.started = true; Call(c, "Start"); }
            foreach (Component c in live)
                if (c.started && IsRunning(c)) Call(c, "Update");
            foreach (Coroutine co in coroutines.ToArray()) if (Ready(co)) Resume(co);
            coroutines.RemoveAll(co => co.done);
            foreach (Invocation inv in invokes.ToArray())
            {
                if (inv.at > Time.time + 1e-4f || !invokes.Contains(inv)) continue;
                invokes.Remove(inv);
                if (inv.owner != null) CallByName(inv.owner, inv.method, new object[0]);
            }
            foreach (Component c in live)
                if (c.started && IsRunning(c)) Call(c, "LateUpdate");
            // Unity rebuilds layout only for elements marked dirty, just before drawing. Here
            // DoLayout runs every frame on each running IEngineLayout, after LateUpdate and before
            // end-of-frame coroutines.
            foreach (Component c in LiveBehaviours())
                if (c is IEngineLayout layout && IsRunning(c)) layout.DoLayout();
            atFrameEnd = true;
            foreach (Coroutine co in coroutines.ToArray()) if (co.waitingOn is WaitForEndOfFrame && Ready(co)) Resume(co);
            atFrameEnd = false;
            Input.EndFrame();
            EndOfFrame();
        }

        static void EndOfFrame()
        {
            foreach (KeyValuePair<Object, float> d in doomed.ToArray())
                if (d.Value <= Time.time + 1e-4f) { doomed.Remove(d); DestroyNow(d.Key); }
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadNow(name);
            }
        }

        static void LoadNow(string name)
        {
            foreach (GameObject go in all.ToArray())
                if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad && !go.isAsset) DestroyNow(go);
            SceneManager.active = new Scene(name);
            Console.WriteLine("[scene] " + name);
            // Here a name that was never registered throws KeyNotFoundException, after the old
            // scene's root objects are already destroyed. Unity logs an error and loads nothing.
            Build(scenes[name]);
            SceneManager.RaiseLoaded();
        }

        static List<Component> LiveBehaviours()
        {
            List<Component> list = new List<Component>();
            foreach (GameObject go in Live())
                if (go.activeInHierarchy) list.AddRange(go.components);
            return list;
        }

        static bool IsRunning(Component c)
        {
            return !c.destroyed && c.go.activeInHierarchy && c.awoken && (!(c is Behaviour b) || b.enabled);
        }

        /// <summary>Brings an object and its children in line with their active state: Awake, OnEnable, OnDisable.</summary>
        internal static void Refresh(GameObject go)
        {
            if (building > 0 || go == null || go.destroyed) return;
            bool active = go.activeInHierarchy;
            if (active != go.wasActive)
            {
                go.wasActive = active;
                foreach (Component c in go.components.ToArray())
                    if (active) Activate(c); else Deactivate(c);
            }
            foreach (Transform child in go.transform) Refresh(child.gameObject);
        }

        internal static bool Activate(Component c)
        {
            if (building > 0 || c.destroyed) return false;
            if (!c.awoken)
            {
                c.awoken = true;
                Blanks.Fill(c);
                Call(c, "Awake");
            }
            if (c is Behaviour b && b.enabled && !c.enabledCalled && c.go.activeInHierarchy)
            {
                c.enabledCalled = true;
                Call(c, "OnEnable");
            }
            return true;
        }

        static void Deactivate(Component c)
        {
            if (c is MonoBehaviour mb) StopCoroutines(mb);
            if (c.enabledCalled)
            {
                c.enabledCalled = false;
                Call(c, "OnDisable");
            }
        }

        internal static void SetEnabled(Behaviour b, bool value)
        {
            if (value) Activate(b);
            else if (b.enabledCalled) { b.enabledCalled = false; Call(b, "OnDisable"); }
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines) if (c.owner == owner) c.done = true;
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj != null) doomed.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray()) DestroyComponent(c);
                if (go.transform.parentValue != null) go.transform.parentValue.children.Remove(go.transform);
                go.destroyed = true;
                all.Remove(go);
            }
            else if (obj is Transform tr) DestroyNow(tr.gameObject);
            else if (obj is Component comp)
            {
                DestroyComponent(comp);
                comp.go.components.Remove(comp);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            Deactivate(c);
            if (c.awoken) Call(c, "OnDestroy");
            if (c is MonoBehaviour mb) { StopCoroutines(mb); invokes.RemoveAll(i => i.owner == mb); }
            c.destroyed = true;
        }

        /// <summary>OnApplicationPause / OnApplicationFocus to every live object, as the engine sends them.</summary>
        public static void SendToAll(string message, bool value)
        {
            foreach (GameObject go in Live())
                foreach (Component c in go.components.ToArray())
                    if (!c.destroyed && c.awoken) CallByName(c, message, new object[] { value });
        }

        static bool Ready(Coroutine co)
        {
            if (co.done || co.lastFrame == Time.frameCount) return false;
            if (co.owner == null || !co.owner.gameObject.activeInHierarchy) { co.done = true; return false; }
            object w = co.waitingOn;
            if (w is WaitForSeconds) return Time.time + 1e-4f >= co.resumeAt;
            if (w is WaitForEndOfFrame) return atFrameEnd;
            if (w is Coroutine other) return other.done;
            if (w != null)
            {
                PropertyInfo keep = w.GetType().GetProperty("keepWaiting");
                if (keep != null) return !(bool)keep.GetValue(w);
            }
            return true;
        }

        internal static void Resume(Coroutine co)
        {
            co.lastFrame = Time.frameCount;
            try
            {
                while (co.stack.Count > 0 && !co.done)
                {
                    IEnumerator top = co.stack.Peek();
                    if (!top.MoveNext()) { co.stack.Pop(); continue; }
                    object y = top.Current;
                    if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                    co.waitingOn = y;
                    if (y is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
                    return;
                }
            }
            catch (Exception e) { Debug.LogException(e); }
            co.done = true;
        }

        static void Call(Component c, string method)
        {
            if (!c.destroyed) CallByName(c, method, new object[0]);
        }

        /// <summary>Calls a method of that name on the component (any access modifier), as the engine's messages do.</summary>
        internal static object CallByName(Component c, string method, object[] args)
        {
            string key = c.GetType().FullName + "." + method + "/" + args.Length;
            if (!methods.TryGetValue(key, out MethodInfo m))
            {
                for (Type t = c.GetType(); t != null && m == null && t != typeof(Component); t = t.BaseType)
                    foreach (MethodInfo candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (candidate.Name == method && candidate.GetParameters().Length == args.Length) { m = candidate; break; }
                methods[key] = m;
            }
            if (m == null) return null;
            try { return m.Invoke(c, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }
    }
}
