// Stand-in for the Unity engine (UnityEngine.dll): the Java bridge (AndroidJavaClass, AndroidJavaObject,
// AndroidJavaRunnable, AndroidJNI). There is no Java VM: calls are recorded (Calls) and answer as an absent device
// would: default(T), or an empty string for string, unless a device stand-in answers the call (Answering); GetStatic/Get
// of an object give an AndroidJavaObject that answers likewise; fields set with Set/SetStatic are kept and read back.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public partial class AndroidJavaObject : IDisposable
    {
        /// <summary>Stand-in only: every call made on any bridge object ("class.method"), in order.</summary>
        public static readonly List<string> Calls = new List<string>();
        static readonly Dictionary<string, object> s_Statics = new Dictionary<string, object>();
        readonly Dictionary<string, object> m_Fields = new Dictionary<string, object>();
        readonly string m_ClassName;

        static AndroidJavaObject() { Engine.ResetHooks += () => { lock (Calls) { Calls.Clear(); s_Statics.Clear(); } }; }

        public AndroidJavaObject(string className, params object[] args) { m_ClassName = className ?? ""; Record("<init>"); }

        internal string ClassName { get { return m_ClassName; } }

        /// <summary>Stand-in only: a device stand-in's answer to each call ("class", "method", arguments).</summary>
        public static event Action<string, string, object[]> Called;

        /// <summary>Stand-in only: a device stand-in's value for a call that returns one ("class", "method", arguments);
        /// null leaves the absent device's answer.</summary>
        public static event Func<string, string, object[], object> Answering;

        void Record(string method, object[] args = null)
        {
            lock (Calls) Calls.Add(m_ClassName + "." + method);
            Action<string, string, object[]> called = Called;
            if (called != null && args != null) called(m_ClassName, method, args);
        }

        static T Answer<T>()
        {
            if (typeof(T) == typeof(string)) return (T)(object)"";
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject("java.lang.Object");
            if (typeof(T) == typeof(AndroidJavaClass)) return (T)(object)new AndroidJavaClass("java.lang.Class");
            return default(T);
        }

        T Answered<T>(string method, object[] args)
        {
            Func<string, string, object[], object> answering = Answering;
            if (answering != null)
            {
                foreach (Func<string, string, object[], object> one in answering.GetInvocationList())
                {
                    object v = one(m_ClassName, method, args);
                    if (v is T) return (T)v;
                }
            }
            return Answer<T>();
        }

        static T Kept<T>(Dictionary<string, object> table, string name)
        {
            object v;
            lock (Calls) if (table.TryGetValue(name, out v) && v is T) return (T)v;
            return Answer<T>();
        }

        public void Call(string methodName, params object[] args) { Record(methodName, args); }
        public T Call<T>(string methodName, params object[] args) { Record(methodName, args); return Answered<T>(methodName, args); }
        public void CallStatic(string methodName, params object[] args) { Record(methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { Record(methodName, args); return Answered<T>(methodName, args); }
        public T Get<T>(string fieldName) { return Kept<T>(m_Fields, fieldName); }
        public void Set<T>(string fieldName, T val) { lock (Calls) m_Fields[fieldName] = val; }
        public T GetStatic<T>(string fieldName) { return Kept<T>(s_Statics, m_ClassName + "." + fieldName); }
        public void SetStatic<T>(string fieldName, T val) { lock (Calls) s_Statics[m_ClassName + "." + fieldName] = val; }
        public IntPtr GetRawObject() { return IntPtr.Zero; }
        public IntPtr GetRawClass() { return IntPtr.Zero; }
        public void Dispose() { }
    }

    public partial class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public partial class AndroidJavaProxy
    {
        public readonly AndroidJavaClass javaInterface;
        public AndroidJavaProxy(string javaInterface) { this.javaInterface = new AndroidJavaClass(javaInterface); }
    }

    public sealed partial class AndroidJNI
    {
        public static int AttachCurrentThread() { return 0; }
        public static int DetachCurrentThread() { return 0; }
        public static IntPtr FindClass(string name) { return IntPtr.Zero; }
        public static void ExceptionClear() { }
        public static IntPtr ExceptionOccurred() { return IntPtr.Zero; }
    }

    public sealed partial class AndroidJNIHelper
    {
        public static bool debug { get; set; }
    }
}
