// Stand-in for the Unity engine's UnityEngine.JsonUtility: the serialized fields (public and not
// [NonSerialized], or [SerializeField]) of [Serializable] classes and structs, lists, arrays, enums as
// numbers; FromJson keeps the defaults of fields the text lacks and leaves no list, array or class field
// null; malformed text throws ArgumentException. Newtonsoft.Json parses and writes the text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj) { return ToJson(obj, false); }

        public static string ToJson(object obj, bool prettyPrint)
        {
            return obj == null ? "" : Write(obj, obj.GetType()).ToString(prettyPrint ? Formatting.Indented : Formatting.None);
        }

        public static T FromJson<T>(string json)
        {
            try
            {
                return (T)Read(JObject.Parse(json), typeof(T));
            }
            catch (Exception e) when (!(e is ArgumentException))
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }

        static JToken Write(object value, Type type)
        {
            if (type == typeof(string)) return new JValue((string)value ?? "");
            if (type.IsEnum) return new JValue(Convert.ToInt64(value));
            if (type.IsPrimitive) return new JValue(value);
            Type element = ElementType(type);
            JArray array = new JArray();
            if (element != null && value != null)
                foreach (object item in (IEnumerable)value) array.Add(Write(item, element));
            if (element != null) return array;
            JObject obj = new JObject();
            if (value == null) value = Activator.CreateInstance(type);
            foreach (FieldInfo f in Fields(type)) obj[f.Name] = Write(f.GetValue(value), f.FieldType);
            return obj;
        }

        static object Read(JToken token, Type type)
        {
            if (type.IsEnum) return Enum.ToObject(type, (long)token);
            if (type.IsPrimitive || type == typeof(string)) return token.ToObject(type);
            Type element = ElementType(type);
            if (element != null)
            {
                IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                foreach (JToken item in (JArray)token) list.Add(Read(item, element));
                if (!type.IsArray) return list;
                Array array = Array.CreateInstance(element, list.Count);
                list.CopyTo(array, 0);
                return array;
            }
            object target = Activator.CreateInstance(type);
            JObject obj = (JObject)token;
            foreach (FieldInfo f in Fields(type))
            {
                JToken field = obj[f.Name];
                if (field != null && field.Type != JTokenType.Null) f.SetValue(target, Read(field, f.FieldType));
                else if (f.GetValue(target) == null && f.FieldType != typeof(string))
                    f.SetValue(target, Read(ElementType(f.FieldType) != null ? (JToken)new JArray() : new JObject(), f.FieldType));
            }
            return target;
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            List<FieldInfo> fields = type.BaseType == null || type.BaseType == typeof(object) || type.BaseType == typeof(ValueType)
                ? new List<FieldInfo>() : new List<FieldInfo>(Fields(type.BaseType));
            foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if ((f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && Serializable(f.FieldType))
                    fields.Add(f);
            return fields;
        }

        static bool Serializable(Type type)
        {
            Type element = ElementType(type);
            if (element != null) return ElementType(element) == null && Serializable(element);
            // Unity writes a field that refers to an engine object as an instanceID entry. Here
            // such fields fail this test and are left out of both ToJson and FromJson.
            return type.IsPrimitive || type.IsEnum || type == typeof(string)
                || type.IsDefined(typeof(SerializableAttribute), false) && !type.IsAbstract && !type.IsGenericType
                   && !typeof(Object).IsAssignableFrom(type) && !(type.Namespace ?? "").StartsWith("System");
        }

        static Type ElementType(Type type)
        {
            if (type.IsArray) return type.GetArrayRank() == 1 ? type.GetElementType() : null;
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
        }
    }
}
