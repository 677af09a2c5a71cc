// Stand-in for the Unity engine (UnityEngine.dll): GameObject, a named node that holds a Transform and components.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed partial class GameObject : Object
    {
        internal List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_DontDestroyOnLoad;
        internal bool m_Registered;
        int m_Layer;
        string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            if (!inScene) return;
            m_Registered = true;
            Engine.RegisterGameObject(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            if (components != null)
                foreach (var t in components) AddComponent(t);
        }


        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }

        /// <summary>
        /// Any int is stored here, while Unity accepts only layers 0 to 31 and logs an error for
        /// any other value.
        /// </summary>
        public int layer { get { return m_Layer; } set { m_Layer = value; } }
        /// <summary>
        /// Any string is kept here and null becomes "Untagged". Unity rejects a tag that is not
        /// defined in the tag manager with an error, so a test can set tags here that would fail in
        /// Unity.
        /// </summary>
        public string tag { get { return m_Tag; } set { m_Tag = value ?? "Untagged"; } }
        public bool CompareTag(string tag) { return m_Tag == tag; }
        public bool isStatic { get; set; }

        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (!m_ActiveSelf || m_Destroyed) return false;
                Transform p = m_Transform.m_Parent;
                return p == null || p.m_GameObject.activeInHierarchy;
            }
        }

        /// <summary>The old (Unity 3/4) name of the active state.</summary>
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

        public void SetActiveRecursively(bool state)
        {
            foreach (var t in m_Transform.m_Children.ToArray()) t.m_GameObject.SetActiveRecursively(state);
            SetActive(state);
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed) return;
            m_ActiveSelf = value;
            RefreshHierarchyState();
        }

        /// <summary>Brings every behaviour of this object and below in line with its active/enabled state.</summary>
        internal void RefreshHierarchyState()
        {
            if (!m_Registered) return; // a copy being built by Instantiate wakes once it is complete
            foreach (var c in m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null) mb.RefreshState();
                else { Behaviour b = c as Behaviour; if (b != null) b.RefreshState(); }
            }
            foreach (var t in m_Transform.m_Children.ToArray()) t.m_GameObject.RefreshHierarchyState();
        }

        // ---- components ----
        public Component AddComponent(Type componentType)
        {
            if (componentType == null) return null;
            if (componentType == typeof(Transform)) return m_Transform;
            if (componentType.IsAbstract || !typeof(Component).IsAssignableFrom(componentType))
            {
                Debug.LogError("AddComponent asking for invalid type " + componentType.Name);
                return null;
            }
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var rt in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (rt != null && GetComponent(rt) == null) AddComponent(rt);
            Component c;
            try { c = (Component)Activator.CreateInstance(componentType, true); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
            c.m_GameObject = this;
            m_Components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                Engine.RegisterBehaviour(mb);
                mb.RefreshState();
            }
            else { Behaviour b = c as Behaviour; if (b != null) b.RefreshState(); }
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(string className)
        {
            Type t = Engine.FindTypeByName(className, typeof(Component));
            return t == null ? null : AddComponent(t);
        }

        public Component GetComponent(Type type)
        {
            if (type == null) return null;
            foreach (var c in m_Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(string type)
        {
            foreach (var c in m_Components)
                if (!c.m_Destroyed && TypeNameMatches(c.GetType(), type)) return c;
            return null;
        }

        static bool TypeNameMatches(Type t, string name)
        {
            for (; t != null; t = t.BaseType)
                if (t.Name == name || t.FullName == name) return true;
            return false;
        }

        public Component[] GetComponents(Type type)
        {
            var list = new List<Component>();
            foreach (var c in m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) list.Add(c);
            return list.ToArray();
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            GetComponents(list);
            return list.ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (var c in m_Components) if (!c.m_Destroyed && c is T) results.Add((T)(object)c);
        }

        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return null;
            Component c = GetComponent(type);
            if (c != null) return c;
            foreach (var t in m_Transform.m_Children)
            {
                if (!includeInactive && !t.m_GameObject.m_ActiveSelf) continue;
                c = t.m_GameObject.GetComponentInChildren(type, includeInactive);
                if (c != null) return c;
            }
            return null;
        }

        public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T), false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }

        internal void CollectInChildren(Type type, bool includeInactive, System.Collections.IList into)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (var c in m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) into.Add(c);
            foreach (var t in m_Transform.m_Children)
            {
                if (!includeInactive && !t.m_GameObject.m_ActiveSelf) continue;
                t.m_GameObject.CollectInChildren(type, includeInactive, into);
            }
        }

        public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            var list = new List<Component>();
            CollectInChildren(type, includeInactive, list);
            return list.ToArray();
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            CollectInChildren(typeof(T), includeInactive, list);
            return list.ToArray();
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result)
        {
            result.Clear();
            CollectInChildren(typeof(T), includeInactive, result);
        }

        public void GetComponentsInChildren<T>(List<T> result) { GetComponentsInChildren(false, result); }

        public Component GetComponentInParent(Type type) { return GetComponentInParent(type, false); }

        public Component GetComponentInParent(Type type, bool includeInactive)
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                if (!includeInactive && !t.m_GameObject.activeInHierarchy) continue;
                Component c = t.m_GameObject.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }

        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T), false); }
        public T GetComponentInParent<T>(bool includeInactive) { return (T)(object)GetComponentInParent(typeof(T), includeInactive); }

        public Component[] GetComponentsInParent(Type type, bool includeInactive = false)
        {
            var list = new List<Component>();
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
                if (includeInactive || t.m_GameObject.activeInHierarchy) list.AddRange(t.m_GameObject.GetComponents(type));
            return list.ToArray();
        }

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            foreach (var c in GetComponentsInParent(typeof(T), includeInactive)) list.Add((T)(object)c);
            return list.ToArray();
        }

        // ---- messages ----
        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool any = false;
            for (Transform t = m_Transform; t != null; t = t.m_Parent) any |= t.m_GameObject.Deliver(methodName, value);
            if (!any && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }

        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            if (!Broadcast(methodName, parameter) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        bool Broadcast(string methodName, object parameter)
        {
            if (!activeInHierarchy) return false;
            bool any = Deliver(methodName, parameter);
            foreach (var t in m_Transform.m_Children.ToArray()) any |= t.m_GameObject.Broadcast(methodName, parameter);
            return any;
        }

        /// <summary>Calls methodName on every script of this object that has it; true when one had it.</summary>
        internal bool Deliver(string methodName, object value)
        {
            if (m_Destroyed || !activeInHierarchy) return false;
            bool any = false;
            foreach (var c in m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.m_Destroyed) continue;
                any |= mb.CallByName(methodName, value, true);
            }
            return any;
        }

        // ---- find ----
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool rootOnly = name[0] == '/';
            string[] parts = name.Trim('/').Split('/');
            foreach (var go in Engine.GameObjects())
            {
                if (go.name != parts[parts.Length - 1] || !go.activeInHierarchy) continue;
                Transform t = go.m_Transform;
                bool ok = true;
                for (int i = parts.Length - 2; i >= 0; i--)
                {
                    t = t.m_Parent;
                    if (t == null || t.m_GameObject.name != parts[i]) { ok = false; break; }
                }
                if (ok && rootOnly && t.m_Parent != null) ok = false;
                if (ok) return go;
            }
            return null;
        }

        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // An undefined tag finds nothing here and gives null, whereas Unity throws a
            // UnityException when the tag is not defined.
            foreach (var go in Engine.GameObjects()) if (go.m_Tag == tag && go.activeInHierarchy) return go;
            return null;
        }

        /// <summary>
        /// An undefined tag gives an empty array here, where Unity throws a UnityException.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            foreach (var go in Engine.GameObjects()) if (go.m_Tag == tag && go.activeInHierarchy) list.Add(go);
            return list.ToArray();
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            // Only a bare object with its Transform, named after the type, is made here. A Unity
            // primitive also gets a MeshFilter, a MeshRenderer and a matching collider, so code
            // that looks those up gets null in this stub.
            return new GameObject(type.ToString());
        }

        // ---- clone / destroy (used by Object.Instantiate and Destroy) ----
        internal GameObject CloneHierarchy(Dictionary<Object, Object> map, Transform newParent)
        {
            GameObject copy = (GameObject)ShallowCopy();
            map[this] = copy;
            copy.m_Components = new List<Component>();
            copy.m_Registered = false;
            copy.m_DontDestroyOnLoad = false;
            foreach (var c in m_Components)
            {
                if (c.m_Destroyed) continue;
                Component cc;
                if (c is MonoBehaviour) cc = SerializedCopy.CloneScript((MonoBehaviour)c);
                else { cc = (Component)c.ShallowCopy(); cc.ResetForClone(); }
                cc.m_GameObject = copy;
                copy.m_Components.Add(cc);
                map[c] = cc;
            }
            copy.m_Transform = (Transform)map[m_Transform];
            copy.m_Transform.m_Parent = newParent;
            if (newParent != null) newParent.m_Children.Add(copy.m_Transform);
            foreach (var child in m_Transform.m_Children)
                child.m_GameObject.CloneHierarchy(map, copy.m_Transform);
            return copy;
        }

        internal void RegisterHierarchy()
        {
            if (!m_Registered) { m_Registered = true; Engine.RegisterGameObject(this); }
            foreach (var c in m_Components) { MonoBehaviour mb = c as MonoBehaviour; if (mb != null) Engine.RegisterBehaviour(mb); }
            foreach (var t in m_Transform.m_Children) t.m_GameObject.RegisterHierarchy();
        }

        internal void WakeHierarchy() { RefreshHierarchyState(); }

        internal override void DestroyNow()
        {
            if (m_Destroyed) return;
            foreach (var c in m_Components.ToArray()) if (!(c is Transform)) c.DestroyNow();
            foreach (var t in m_Transform.m_Children.ToArray()) t.m_GameObject.DestroyNow();
            m_Destroyed = true;
            m_Transform.m_Destroyed = true;
            if (m_Transform.m_Parent != null) m_Transform.m_Parent.m_Children.Remove(m_Transform);
            m_Transform.m_Parent = null;
            Engine.UnregisterGameObject(this);
        }
    }
}
