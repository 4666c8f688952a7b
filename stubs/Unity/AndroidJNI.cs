// Stand-in for the Unity engine's UnityEngine.AndroidJavaObject and AndroidJavaClass (Android's JNI):
// prints one "[jni] ..." line per request and answers with blank objects or default values.
using System;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        protected readonly string name;

        protected AndroidJavaObject(string name, bool blank)
        {
            this.name = name;
        }

        public AndroidJavaObject(string className, params object[] args) : this(className, true)
        {
            Console.WriteLine("[jni] new " + className + "(" + Format(args) + ")");
        }

        public T Call<T>(string methodName, params object[] args)
        {
            Console.WriteLine("[jni] " + name + "." + methodName + "(" + Format(args) + ")");
            return Answer<T>(name + "." + methodName + "()");
        }

        public void Call(string methodName, params object[] args)
        {
            Console.WriteLine("[jni] " + name + "." + methodName + "(" + Format(args) + ")");
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            // Logged and answered as an instance call is, while Unity calls the Java class's
            // static method.
            return Call<T>(methodName, args);
        }

        public T GetStatic<T>(string fieldName)
        {
            Console.WriteLine("[jni] get " + name + "." + fieldName);
            return Answer<T>(name + "." + fieldName);
        }

        static T Answer<T>(string description)
        {
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(description, true) : default;
        }

        static string Format(object[] args)
        {
            return string.Join(", ", args.Select(a => a is string s ? "\"" + s + "\"" : a is AndroidJavaObject o ? o.name : a?.ToString() ?? "null"));
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, true)
        {
            Console.WriteLine("[jni] class " + className);
        }
    }
}
