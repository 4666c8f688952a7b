// Stand-in for the Unity engine's UnityEngine.GameObject: components (every object carries a RectTransform),
// active state with OnEnable/OnDisable and first-activation Awake, GetComponent that hands a blank engine
// component where the object lacks it (the scene's objects carry them).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class GameObject : Object
    {
        [NonSerialized] internal List<Component> components = new List<Component>();
        [NonSerialized] internal bool activeSelfValue = true;
        [NonSerialized] internal bool keepOnLoad;
        [NonSerialized] internal bool isAsset;
        [NonSerialized] internal bool wasActive;
        [NonSerialized] private RectTransform rectTransform;

        public GameObject(string name)
        {
            this.name = name;
            // Unity gives a plain Transform to objects outside a UI canvas. Here every object gets
            // a RectTransform, so casting transform to RectTransform always succeeds.
            rectTransform = new RectTransform();
            rectTransform.go = this;
            components.Add(rectTransform);
            Engine.all.Add(this);
        }

        public Transform transform { get { return rectTransform; } }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return activeSelfValue; } }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !activeSelfValue) return false;
                Transform p = rectTransform.parent;
                if (p == null) return !isAsset;
                return p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            activeSelfValue = value;
            Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (activeInHierarchy && Engine.Activate(c)) wasActive = true;
            return c;
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c)) return c;
            // Unity returns null for a missing component. Here a concrete engine type is added on
            // the spot and wakes if the object is active, so null comes only from project types,
            // MonoBehaviour, abstract types or a destroyed object.
            if (IsEngineComponent(type) && !destroyed) return AddComponent(type);
            return null;
        }

        internal static bool IsEngineComponent(Type type)
        {
            return typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && type.Namespace != null
                && type.Namespace.StartsWith("UnityEngine") && type != typeof(MonoBehaviour);
        }

        public T[] GetComponents<T>() { return components.FindAll(c => c is T).ConvertAll(c => (T)(object)c).ToArray(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            Collect(this, list, includeInactive);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> list, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go.components)
                if (c is T t) list.Add(t);
            foreach (Transform child in go.transform)
                Collect(child.gameObject, list, includeInactive);
        }

        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component c in components.ToArray())
                Engine.CallByName(c, methodName, value == null ? new object[0] : new[] { value });
        }
    }
}
