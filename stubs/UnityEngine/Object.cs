// Stand-in for the Unity engine (UnityEngine.dll): UnityEngine.Object, the base of every engine object.
// Destroyed objects compare equal to null, as in Unity.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public partial class Object
    {
        static int s_NextId;
        internal int m_InstanceId = ++s_NextId;
        internal bool m_Destroyed;
        internal bool m_PendingDestroy;
        string m_Name = "";

        public HideFlags hideFlags { get; set; }

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value ?? ""; }
        }

        public int GetInstanceID() { return m_InstanceId; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (o == null && other != null && !(other is Object)) return false;
            return this == o;
        }

        public override int GetHashCode() { return m_InstanceId; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        /// <summary>Destroys the object at the end of the current frame (after t seconds when t > 0).</summary>
        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            if (t > 0f) { Engine.ScheduleDestroy(obj, Time.time + t); return; }
            if (obj.m_PendingDestroy) return;
            obj.m_PendingDestroy = true;
            Engine.QueueDestroy(obj);
        }

        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }

        /// <summary>
        /// allowDestroyingAssets is ignored here, so any object is destroyed at once. Unity refuses
        /// to destroy an asset unless this argument is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (IsNull(obj)) return;
            obj.DestroyNow();
        }

        public static void DestroyObject(Object obj) { Destroy(obj); }
        public static void DestroyObject(Object obj, float t) { Destroy(obj, t); }

        /// <summary>Carries out the destruction (callbacks included for game objects and components).</summary>
        internal virtual void DestroyNow() { m_Destroyed = true; }

        public static void DontDestroyOnLoad(Object target)
        {
            if (IsNull(target)) return;
            GameObject go = target as GameObject;
            if (go == null && target is Component) go = ((Component)target).gameObject;
            if (go != null) go.transform.root.gameObject.m_DontDestroyOnLoad = true;
        }

        // ---- Instantiate ----
        public static Object Instantiate(Object original) { return CloneObject(original, null, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return CloneObject(original, position, rotation, null); }
        public static Object Instantiate(Object original, Transform parent) { return CloneObject(original, null, null, parent); }
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return CloneObject(original, null, null, parent, instantiateInWorldSpace); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return CloneObject(original, position, rotation, parent); }
        public static T Instantiate<T>(T original) where T : Object { return (T)CloneObject(original, null, null, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)CloneObject(original, null, null, parent); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)CloneObject(original, null, null, parent, worldPositionStays); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)CloneObject(original, position, rotation, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)CloneObject(original, position, rotation, parent); }

        /// <summary>Copies the original. A copied hierarchy without parent stands at the original's world place; with a
        /// parent it keeps the original's local values under it (its world place when inWorldSpace).</summary>
        static Object CloneObject(Object original, Vector3? pos, Quaternion? rot, Transform parent, bool inWorldSpace = false)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject;
            Component srcComp = original as Component;
            if (srcComp != null) srcGo = srcComp.gameObject;
            if (srcGo == null)
            {
                Object plain = original.CloneAsset();
                plain.name = original.name + "(Clone)";
                return plain;
            }
            var map = new Dictionary<Object, Object>();
            GameObject copy = srcGo.CloneHierarchy(map, null);
            copy.name = srcGo.name + "(Clone)";
            Transform t = copy.transform, src = srcGo.transform;
            if (parent == null || inWorldSpace)
            {
                t.localPosition = src.position;
                t.localRotation = src.rotation;
                t.localScale = src.lossyScale;
            }
            if (parent != null) t.SetParent(parent, inWorldSpace || pos.HasValue);
            if (pos.HasValue) t.position = pos.Value;
            if (rot.HasValue) t.rotation = rot.Value;
            // point fields that referred inside the original hierarchy at the copies, as Unity does
            foreach (var kv in map)
                if (kv.Value is Component) RemapFields(kv.Value, map);
            copy.RegisterHierarchy();
            copy.WakeHierarchy();
            return srcComp != null ? map[srcComp] : copy;
        }

        /// <summary>Plain copy of a non-scene object (material, texture, scriptable object…).</summary>
        internal virtual Object CloneAsset()
        {
            Object o = (Object)MemberwiseClone();
            o.m_InstanceId = ++s_NextId;
            o.m_PendingDestroy = false;
            return o;
        }

        internal Object ShallowCopy()
        {
            Object o = (Object)MemberwiseClone();
            o.m_InstanceId = ++s_NextId;
            o.m_PendingDestroy = false;
            return o;
        }

        static readonly Dictionary<Type, FieldInfo[]> s_RefFields = new Dictionary<Type, FieldInfo[]>();

        static FieldInfo[] RefFields(Type type)
        {
            FieldInfo[] r;
            if (s_RefFields.TryGetValue(type, out r)) return r;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Type ft = f.FieldType;
                    if (typeof(Object).IsAssignableFrom(ft) || (ft.IsArray && typeof(Object).IsAssignableFrom(ft.GetElementType()))
                        || (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && typeof(Object).IsAssignableFrom(ft.GetGenericArguments()[0])))
                        list.Add(f);
                }
            r = list.ToArray();
            s_RefFields[type] = r;
            return r;
        }

        static void RemapFields(Object target, Dictionary<Object, Object> map)
        {
            foreach (var f in RefFields(target.GetType()))
            {
                object v = f.GetValue(target);
                if (v == null) continue;
                Object o = v as Object;
                Object repl;
                if (o != null) { if (map.TryGetValue(o, out repl)) f.SetValue(target, repl); continue; }
                var list = v as System.Collections.IList;
                if (list != null && !(v is Array))
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        Object e = list[i] as Object;
                        if (e != null && map.TryGetValue(e, out repl)) list[i] = repl;
                    }
                    continue;
                }
                Array arr = v as Array;
                if (arr == null) continue;
                Array copy = null;
                for (int i = 0; i < arr.Length; i++)
                {
                    Object e = arr.GetValue(i) as Object;
                    if (e != null && map.TryGetValue(e, out repl))
                    {
                        if (copy == null) { copy = (Array)arr.Clone(); f.SetValue(target, copy); }
                        copy.SetValue(repl, i);
                    }
                }
            }
        }

        // ---- Find ----
        public static Object FindObjectOfType(Type type)
        {
            foreach (var o in Engine.AllLiveObjects(type, false)) return o;
            return null;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static Object[] FindObjectsOfType(Type type)
        {
            var list = new List<Object>(Engine.AllLiveObjects(type, false));
            Array arr = Array.CreateInstance(type, list.Count);
            for (int i = 0; i < list.Count; i++) arr.SetValue(list[i], i);
            return arr as Object[] ?? list.ToArray();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var o in Engine.AllLiveObjects(typeof(T), false)) list.Add((T)o);
            return list.ToArray();
        }

        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            var list = new List<Object>(Engine.AllLiveObjects(type, true));
            return list.ToArray();
        }
    }
}
