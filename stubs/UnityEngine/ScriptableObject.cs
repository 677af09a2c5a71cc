// Stand-in for the Unity engine (UnityEngine.dll): ScriptableObject, a script-held data object outside the scene.
using System;

namespace UnityEngine
{
    public partial class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(string className)
        {
            Type t = Engine.FindTypeByName(className, typeof(ScriptableObject));
            // An unknown name gives null here, without the warning Unity logs.
            return t == null ? null : CreateInstance(t);
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            var o = (ScriptableObject)Activator.CreateInstance(type, true);
            var m = ScriptMethods.For(type);
            if (m.Awake != null) Engine.Call(o, m.Awake);
            if (m.OnEnable != null) Engine.Call(o, m.OnEnable);
            return o;
        }

        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
    }
}
