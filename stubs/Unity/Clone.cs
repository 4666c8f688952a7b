// Stand-in for the Unity engine's serialization as Instantiate and the editor use it (no such class in
// the engine): which fields are serialized, a copy of a hierarchy with fresh component instances and the
// serialized fields copied (references inside the copy point at the copy), and the blank placeholder that
// a serialized engine-type field still null gets when its object wakes (missing art and scene content).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    static class Serialized
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static bool IsEngine(Type t) { return t.Namespace != null; }

        /// <summary>Fields the engine would serialize: the project's public or [SerializeField] ones; all of an engine or asset type's own.</summary>
        public static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Flags))
                {
                    if (f.IsNotSerialized || f.IsInitOnly || f.IsLiteral || Skip(f.FieldType)) continue;
                    if (!IsEngine(t) && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    yield return f;
                }
        }

        static bool Skip(Type t)
        {
            if (typeof(Delegate).IsAssignableFrom(t)) return true;
            if (t.IsArray) return Skip(t.GetElementType());
            if (t.IsGenericType)
                return t.GetGenericTypeDefinition() != typeof(List<>) || Skip(t.GetGenericArguments()[0]);
            return false;
        }

        public static bool ByValue(Type t)
        {
            return t.IsClass && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && !t.IsArray && !t.IsGenericType
                && (t.IsSerializable || IsEngine(t)) && t.GetConstructor(Type.EmptyTypes) != null;
        }
    }

    static class Clone
    {
        public static T Copy<T>(T original, Transform parent, bool placeAt, Vector3 position) where T : Object
        {
            if (original is GameObject || original is Component)
            {
                GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
                Dictionary<Object, Object> map = new Dictionary<Object, Object>();
                Engine.Build(() =>
                {
                    GameObject copy = MakeTree(source, map);
                    copy.name = source.name + "(Clone)";
                    foreach (KeyValuePair<Object, Object> pair in map)
                        if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map, 0);
                    if (parent != null) copy.transform.SetParent(parent, false);
                    if (placeAt) copy.transform.position = position;
                });
                return (T)map[original];
            }
            T asset = (T)Activator.CreateInstance(original.GetType(), true);
            CopyFields(original, asset, new Dictionary<Object, Object>(), 0);
            asset.name = original.name + "(Clone)";
            return asset;
        }

        static GameObject MakeTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.activeSelfValue = source.activeSelfValue;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component fresh = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(fresh);
                map[c] = fresh;
            }
            foreach (Transform child in source.transform)
            {
                GameObject childCopy = MakeTree(child.gameObject, map);
                childCopy.transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            if (from is Behaviour fb) ((Behaviour)to).enabled = fb.enabled;
            foreach (FieldInfo f in Serialized.Fields(from.GetType()))
                f.SetValue(to, Map(f.GetValue(from), map, depth));
        }

        static object Map(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            Type t = value.GetType();
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(Map(array.GetValue(i), map, depth), i);
                return copy;
            }
            if (value is IList list && t.IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list) copy.Add(Map(item, map, depth));
                return copy;
            }
            // Past eight nested levels a by-value object is shared with the original rather than
            // copied, where Unity gives the clone its own instances of plain serialized classes.
            // Counting from a component's field at depth 0, levels one to eight are copied and the
            // ninth is shared.
            if (Serialized.ByValue(t) && depth < 8)
            {
                object copy = Activator.CreateInstance(t, true);
                CopyFields(value, copy, map, depth + 1);
                return copy;
            }
            return value;
        }
    }

    static class Blanks
    {
        /// <summary>A serialized field of an engine type still null when its object wakes gets a blank one.</summary>
        public static void Fill(Component c)
        {
            if (c.GetType().Namespace != null) return;
            foreach (FieldInfo f in Serialized.Fields(c.GetType()))
            {
                Type t = f.FieldType;
                if (f.GetValue(c) != null || !typeof(Object).IsAssignableFrom(t) || t.Namespace == null || !t.Namespace.StartsWith("UnityEngine")) continue;
                // Unity leaves such a field null. Here a GameObject or component field gets a new
                // child object named after the field, and a component field takes that child's
                // component, which GameObject.GetComponent adds. Any other non-abstract engine
                // asset type gets a blank instance named after the field.
                if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
                {
                    GameObject child = new GameObject(f.Name);
                    child.transform.SetParent(c.transform, false);
                    f.SetValue(c, t == typeof(GameObject) ? child : (object)child.GetComponent(t));
                }
                else if (!t.IsAbstract)
                {
                    Object asset = (Object)Activator.CreateInstance(t, true);
                    asset.name = f.Name;
                    f.SetValue(c, asset);
                }
            }
        }
    }
}
