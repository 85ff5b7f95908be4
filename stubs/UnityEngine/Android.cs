// Part of the stand-in of the Unity engine: the Android bridge (AndroidJNI, AndroidJavaObject, AndroidJavaClass), dispatching
// by reflection to C# stand-ins of Java classes registered under their Java class names (see JavaSdk.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public static class AndroidJNI
    {
        /// <summary>
        /// Attaches nothing and always returns 0; Unity's call attaches the calling thread to the
        /// Java VM.
        /// </summary>
        public static int AttachCurrentThread() => 0;
    }

    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    /// <summary>A Java object: instance calls go to the public methods of the C# stand-in registered for its class.</summary>
    public class AndroidJavaObject : IDisposable
    {
        static readonly Dictionary<string, Type> classes = new Dictionary<string, Type>();

        /// <summary>Registers the C# stand-in of a Java class: its public static members answer CallStatic/GetStatic,
        /// its constructors new AndroidJavaObject(name, args), its public instance methods Call.</summary>
        public static void Register(string javaClassName, Type standIn) => classes[javaClassName] = standIn;

        static AndroidJavaObject() => JavaSdk.RegisterAll();

        internal readonly Type type;
        internal readonly object target;

        internal AndroidJavaObject(Type type, object target) { this.type = type; this.target = target; }
        protected AndroidJavaObject(string className, bool isClass) { type = Lookup(className); }
        public AndroidJavaObject(string className, params object[] args)
        {
            type = Lookup(className);
            target = Activator.CreateInstance(type, args);
        }
        static Type Lookup(string className)
            => classes.TryGetValue(className, out var t) ? t : throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);

        public void Call(string methodName, params object[] args) => Invoke(methodName, args, false);
        public T Call<T>(string methodName, params object[] args) => Wrap<T>(Invoke(methodName, args, false));
        public void CallStatic(string methodName, params object[] args) => Invoke(methodName, args, true);
        public T CallStatic<T>(string methodName, params object[] args) => Wrap<T>(Invoke(methodName, args, true));
        public T GetStatic<T>(string fieldName)
        {
            var f = type.GetField(fieldName, BindingFlags.Public | BindingFlags.Static);
            var p = f == null ? type.GetProperty(fieldName, BindingFlags.Public | BindingFlags.Static) : null;
            if (f == null && p == null) throw new AndroidJavaException("java.lang.NoSuchFieldError: " + fieldName);
            return Wrap<T>(f != null ? f.GetValue(null) : p.GetValue(null));
        }

        object Invoke(string name, object[] args, bool isStatic)
        {
            args = args ?? new object[0];
            var flags = BindingFlags.Public | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
            // The first public method with this name and argument count is taken, whatever the
            // argument types; Unity picks the Java method by a signature built from the argument
            // types.
            var m = type.GetMethods(flags).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
            if (m == null || (!isStatic && target == null)) throw new AndroidJavaException("java.lang.NoSuchMethodError: " + name);
            try { return m.Invoke(isStatic ? null : target, args); }
            catch (TargetInvocationException e) { throw new AndroidJavaException(e.InnerException?.Message ?? e.Message); }
        }

        static T Wrap<T>(object value)
        {
            if (typeof(T) == typeof(AndroidJavaObject) && value != null && !(value is AndroidJavaObject))
                return (T)(object)new AndroidJavaObject(value.GetType(), value);
            return value is T t ? t : value == null ? default : (T)Convert.ChangeType(value, typeof(T));
        }

        /// <summary>
        /// Releases nothing; Unity's Dispose frees the object's Java reference.
        /// </summary>
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, true) { }
    }
}
