// Stand-in for the Unity engine: how Instantiate copies a script. As Unity's serializer does, the copy is built new (its
// field initializers run) and takes the serialized fields of the original (public or [SerializeField], not
// [NonSerialized], of a serializable type); arrays, lists and [Serializable] classes are copied, engine objects are
// shared (Instantiate then points those inside the copied hierarchy at the copies). Other fields keep their initial values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class SerializedCopy
    {
        const int MaxDepth = 7;
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        /// <summary>A new script of the original's type holding the original's serialized values.</summary>
        public static MonoBehaviour CloneScript(MonoBehaviour src)
        {
            MonoBehaviour mb;
            try { mb = (MonoBehaviour)Activator.CreateInstance(src.GetType(), true); }
            catch (Exception) { mb = (MonoBehaviour)src.ShallowCopy(); mb.ResetForClone(); return mb; }
            mb.m_Enabled = src.m_Enabled;
            mb.hideFlags = src.hideFlags;
            CopyFields(src, mb, 0);
            return mb;
        }

        static void CopyFields(object src, object dst, int depth)
        {
            foreach (var f in Fields(src.GetType())) f.SetValue(dst, Copy(f.GetValue(src), depth));
        }

        static FieldInfo[] Fields(Type type)
        {
            FieldInfo[] r;
            lock (s_Fields)
            {
                if (s_Fields.TryGetValue(type, out r)) return r;
                var list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && Serializable(f.FieldType))
                            list.Add(f);
                r = list.ToArray();
                s_Fields[type] = r;
            }
            return r;
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (t.IsValueType && t.Namespace == "UnityEngine" || t == typeof(AnimationCurve)) return true;
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || t.IsGenericType) return false;
            return t.IsSerializable || t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object Copy(object v, int depth)
        {
            if (v == null) return null;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is Object) return v;
            if (t.IsValueType && t.Namespace == "UnityEngine") return v;
            if (depth >= MaxDepth) return null;
            AnimationCurve curve = v as AnimationCurve;
            if (curve != null) return new AnimationCurve(curve.keys) { preWrapMode = curve.preWrapMode, postWrapMode = curve.postWrapMode };
            Array arr = v as Array;
            if (arr != null)
            {
                Array a = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) a.SetValue(Copy(arr.GetValue(i), depth + 1), i);
                return a;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var l = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) l.Add(Copy(e, depth + 1));
                return l;
            }
            object o;
            try { o = Activator.CreateInstance(t, true); }
            catch (Exception) { return null; }
            CopyFields(v, o, depth + 1);
            return o;
        }
    }
}
