// Stands in for the Unity engine: the Android Java bridge; there is no Java VM, so objects hold nothing and calls return defaults.
using System;

#pragma warning disable CS8981 // jvalue is the engine's own name.

namespace UnityEngine
{
    /// <summary>An empty Java object; a call whose result is a Java object returns another empty one.</summary>
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }

        private static T Default<T>()
        {
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(null) : default(T);
        }

        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) { return Default<T>(); }
        public T GetStatic<T>(string fieldName) { return Default<T>(); }
        public IntPtr GetRawObject() { return IntPtr.Zero; }
        public IntPtr GetRawClass() { return IntPtr.Zero; }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public struct jvalue
    {
        public int i;
        public IntPtr l;
    }

    /// <summary>With no Java VM a method call cannot succeed: it leaves an exception pending until cleared.</summary>
    public static class AndroidJNI
    {
        private static bool _exceptionPending;

        public static IntPtr GetMethodID(IntPtr clazz, string name, string sig) { return IntPtr.Zero; }
        public static IntPtr NewStringUTF(string bytes) { return IntPtr.Zero; }

        public static IntPtr CallObjectMethod(IntPtr obj, IntPtr methodID, jvalue[] args)
        {
            _exceptionPending = true;
            return IntPtr.Zero;
        }

        public static IntPtr ExceptionOccurred() { return _exceptionPending ? new IntPtr(1) : IntPtr.Zero; }
        public static void ExceptionClear() { _exceptionPending = false; }
    }
}
