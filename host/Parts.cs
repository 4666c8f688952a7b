// Helpers that make scene and prefab objects: an object with a component, a button with its scene call,
// a text, a placeholder sprite, a reward-video button.
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Every builder here returns the component it made, or the one it was given, so calls can
    /// nest, as in Size(Txt(...), w, h) or Hidden(Btn(...).gameObject).
    /// </summary>
    static class Parts
    {
        /// <summary>
        /// Makes a named object, places it at (x, y, 0), and returns a T on it. When the object's
        /// own transform already is a T, that transform is returned, so Make&lt;Transform&gt; gives
        /// the plain object instead of adding a component.
        /// </summary>
        public static T Make<T>(Transform parent, string name, float x = 0, float y = 0) where T : Component
        {
            GameObject go = new GameObject(name);
            // Passing false to SetParent keeps local values, so the localPosition set next is
            // relative to the parent; a null parent leaves the object at the root.
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.localPosition = new Vector3(x, y, 0);
            return go.transform is T t ? t : go.AddComponent<T>();
        }

        /// <summary>
        /// Uses the same transform check as Make, but the object comes from Engine.NewPrefab and
        /// gets no parent or position.
        /// </summary>
        public static T Prefab<T>(string name) where T : Component
        {
            GameObject go = Engine.NewPrefab(name);
            return go.transform is T t ? t : go.AddComponent<T>();
        }

        public static GameObject Obj(Transform parent, string name, float x = 0, float y = 0) { return Make<Transform>(parent, name, x, y).gameObject; }

        /// <summary>
        /// Deactivates the object and hands back the same instance, so a builder call can be
        /// wrapped and still stored in a field.
        /// </summary>
        public static GameObject Hidden(GameObject go)
        {
            go.SetActive(false);
            return go;
        }

        /// <summary>
        /// The component's transform must be a RectTransform, or the cast throws
        /// InvalidCastException.
        /// </summary>
        public static T Size<T>(T c, float w, float h) where T : Component
        {
            ((RectTransform)c.transform).sizeDelta = new Vector2(w, h);
            return c;
        }

        public static Text Txt(Transform parent, string name, string text = "", float x = 0, float y = 0)
        {
            Text t = Make<Text>(parent, name, x, y);
            t.text = text;
            return t;
        }

        /// <summary>
        /// Only the name is set, so these sprites differ by name alone; that name is what the
        /// screen listing prints for an image.
        /// </summary>
        public static Sprite Spr(string name) { return new Sprite { name = name }; }

        /// <summary>A button (with its image and click sound); with a target, the scene's call to target.method(arg).</summary>
        public static Button Btn(Transform parent, string name, Component target = null, string method = null, string arg = null, float x = 0, float y = 0)
        {
            Button b = Make<Button>(parent, name, x, y);
            b.gameObject.AddComponent<Image>();
            b.gameObject.AddComponent<ButtonSound>();
            // Without a target the button gets no scene call; callers such as Video and Toggle add
            // their own component to it instead.
            if (target != null) Wire(b, target, method, arg);
            return b;
        }

        /// <summary>
        /// Only records target, method and argument; OnClickCall adds the onClick listener in its
        /// own Awake.
        /// </summary>
        public static void Wire(Button b, Component target, string method, string arg = null)
        {
            OnClickCall call = b.gameObject.AddComponent<OnClickCall>();
            call.target = target;
            call.method = method;
            call.arg = arg;
        }

        /// <summary>
        /// The ClipEvent goes on the target's own object, so its timer restarts every time that
        /// object is enabled.
        /// </summary>
        public static void Clip(Component target, string method, float time)
        {
            ClipEvent e = target.gameObject.AddComponent<ClipEvent>();
            e.target = target;
            e.method = method;
            e.time = time;
        }

        public static ButtonRewardVideo Video(Transform parent, string name, VideoFrom from)
        {
            // Builds a plain button, without a scene call, and adds the reward-video behaviour to
            // the same object.
            ButtonRewardVideo v = Btn(parent, name).gameObject.AddComponent<ButtonRewardVideo>();
            v.from = from;
            v.imgs = new[] { v.GetComponent<Image>() };
            v.spON = new[] { Spr("videoOn") };
            v.spOFF = new[] { Spr("videoOff") };
            v.txt = new Text[0];
            // Both colour fields get the same empty array, just as the text array is empty.
            v.colorON = v.colorOFF = new Color[0];
            return v;
        }

        /// <summary>
        /// Reads xy as (x, y) pairs. For example, Anchors(p, 0, 0, 0, 100) gives anchor0 at (0, 0)
        /// and anchor1 at (0, 100). Integer division drops an odd trailing value.
        /// </summary>
        public static Transform[] Anchors(Transform parent, params float[] xy)
        {
            Transform[] list = new Transform[xy.Length / 2];
            for (int i = 0; i < list.Length; i++) list[i] = Make<Transform>(parent, "anchor" + i, xy[2 * i], xy[2 * i + 1]);
            return list;
        }

        /// <summary>
        /// Reads Prefabs.GalaxyLightPrefab, so it has to run after Prefabs.Board has set that
        /// field; before then the man gets null. The sprite takes the object's name.
        /// </summary>
        public static Man Figure(Man man)
        {
            man.gameObject.AddComponent<SpriteRenderer>().sprite = Spr(man.name);
            man.galaxyLightPrefab = Prefabs.GalaxyLightPrefab;
            return man;
        }

        /// <summary>Sets a field where the component has it (the mission cards differ in fields).</summary>
        public static void Set(Component c, string field, object value)
        {
            // GetField(string) finds only public fields by exact name; a missing field is skipped
            // without error, so one loop can fill cards of different types.
            FieldInfo f = c.GetType().GetField(field);
            if (f != null) f.SetValue(c, value);
        }
    }
}
