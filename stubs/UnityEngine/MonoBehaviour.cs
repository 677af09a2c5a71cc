// Stand-in for the Unity engine (UnityEngine.dll): MonoBehaviour, the base of scripts. Its message methods (Awake,
// OnEnable, Start, Update, …) are found by reflection, public or not, and called by the player loop in Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public partial class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_EnabledState;
        internal bool m_Started;
        internal bool m_StartQueued;
        internal ScriptMethods m_Methods;

        internal ScriptMethods Methods { get { return m_Methods ?? (m_Methods = ScriptMethods.For(GetType())); } }

        /// <summary>
        /// useGUILayout starts false in this stub, while in Unity it starts true.
        /// </summary>
        public bool useGUILayout { get; set; }

        public static void print(object message) { Debug.Log(message); }

        internal override void ResetForClone()
        {
            m_Awoken = false;
            m_EnabledState = false;
            m_Started = false;
            m_StartQueued = false;
        }

        internal override void RefreshState()
        {
            if (m_Destroyed || m_GameObject == null) return;
            bool activeH = m_GameObject.activeInHierarchy;
            if (activeH && !m_Awoken)
            {
                m_Awoken = true;
                Engine.Call(this, Methods.Awake);
                if (m_Destroyed || m_PendingDestroy && m_GameObject.m_Destroyed) return;
                activeH = m_GameObject.activeInHierarchy;
            }
            bool want = activeH && m_Enabled && !m_Destroyed;
            if (want && !m_EnabledState)
            {
                m_EnabledState = true;
                if (!m_Started && !m_StartQueued) { m_StartQueued = true; Engine.QueueStart(this); }
                Engine.Call(this, Methods.OnEnable);
            }
            else if (!want && m_EnabledState)
            {
                m_EnabledState = false;
                Engine.Call(this, Methods.OnDisable);
            }
            if (!m_GameObject.activeInHierarchy) StopAllCoroutines();
        }

        internal override void DestroyNow()
        {
            if (m_Destroyed) return;
            if (m_EnabledState) { m_EnabledState = false; Engine.Call(this, Methods.OnDisable); }
            if (m_Awoken) Engine.Call(this, Methods.OnDestroy);
            StopAllCoroutines();
            CancelInvoke();
            base.DestroyNow();
        }

        /// <summary>Calls the method of that name taking no argument or one (SendMessage/Invoke); true when found.</summary>
        internal bool CallByName(string methodName, object value, bool withValue)
        {
            bool one = withValue && value != null;
            MethodInfo m = Methods.Find(methodName, one) ?? (withValue ? Methods.Find(methodName, !one) : null);
            if (m == null) return false;
            // Of overloads by the value's type (OnItemSelected(GameObject) and (int)), the one that takes the value.
            if (one && m.GetParameters().Length == 1 && !m.GetParameters()[0].ParameterType.IsInstanceOfType(value))
                m = Methods.Find(methodName, value.GetType()) ?? m;
            object[] args = null;
            ParameterInfo[] ps = m.GetParameters();
            if (ps.Length == 1)
            {
                Type pt = ps[0].ParameterType;
                args = new[] { value == null && pt.IsValueType ? Activator.CreateInstance(pt) : value };
            }
            IEnumerator e = Engine.Call(this, m, args) as IEnumerator;
            if (e != null && m_GameObject.activeInHierarchy) Engine.StartCoroutine(this, e, methodName);
            return true;
        }

        // ---- coroutines ----
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) { Debug.LogError("routine is null"); return null; }
            if (!CanStartCoroutine()) return null;
            return Engine.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            if (!CanStartCoroutine()) return null;
            MethodInfo m = Methods.Find(methodName, value != null) ?? Methods.Find(methodName, false) ?? Methods.Find(methodName, true);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            IEnumerator e = Engine.Call(this, m, m.GetParameters().Length == 1 ? new[] { value } : null) as IEnumerator;
            return e == null ? null : Engine.StartCoroutine(this, e, methodName);
        }

        bool CanStartCoroutine()
        {
            if (m_Destroyed || m_GameObject == null) return false;
            if (!m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return false;
            }
            return true;
        }

        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, c => c.m_Routine == routine); }
        public void StopCoroutine(Coroutine routine) { if (routine != null) Engine.StopCoroutines(this, c => c == routine); }
        public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, c => c.m_MethodName == methodName); }
        public void StopAllCoroutines() { Engine.StopCoroutines(this, null); }

        // ---- invoke ----
        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { Engine.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
        public bool IsInvoking() { return Engine.IsInvoking(this, null); }
        public bool IsInvoking(string methodName) { return Engine.IsInvoking(this, methodName); }
    }

    /// <summary>The message methods of one script type, looked up once.</summary>
    internal sealed class ScriptMethods
    {
        static readonly Dictionary<Type, ScriptMethods> s_Cache = new Dictionary<Type, ScriptMethods>();
        readonly Type m_Type;
        readonly Dictionary<string, MethodInfo> m_ByName = new Dictionary<string, MethodInfo>();
        public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy,
            OnApplicationQuit, OnApplicationPause, OnApplicationFocus, OnLevelWasLoaded, OnGUI;

        ScriptMethods(Type t)
        {
            m_Type = t;
            Awake = Find("Awake", false);
            OnEnable = Find("OnEnable", false);
            Start = Find("Start", false);
            Update = Find("Update", false);
            LateUpdate = Find("LateUpdate", false);
            FixedUpdate = Find("FixedUpdate", false);
            OnDisable = Find("OnDisable", false);
            OnDestroy = Find("OnDestroy", false);
            OnApplicationQuit = Find("OnApplicationQuit", false);
            OnApplicationPause = Find("OnApplicationPause", true);
            OnApplicationFocus = Find("OnApplicationFocus", true);
            OnLevelWasLoaded = Find("OnLevelWasLoaded", true) ?? Find("OnLevelWasLoaded", false);
            OnGUI = Find("OnGUI", false);
        }

        public static ScriptMethods For(Type t)
        {
            ScriptMethods m;
            lock (s_Cache)
            {
                if (!s_Cache.TryGetValue(t, out m)) s_Cache[t] = m = new ScriptMethods(t);
            }
            return m;
        }

        /// <summary>The most derived method of that name with one parameter that takes a value of that type.</summary>
        public MethodInfo Find(string name, Type valueType)
        {
            for (Type t = m_Type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsAssignableFrom(valueType))
                        return m;
            return null;
        }

        /// <summary>The most derived method of that name with no parameter (oneArg false) or one (oneArg true).</summary>
        public MethodInfo Find(string name, bool oneArg)
        {
            string key = oneArg ? name + "/1" : name;
            MethodInfo found;
            lock (m_ByName)
            {
                if (m_ByName.TryGetValue(key, out found)) return found;
                int want = oneArg ? 1 : 0;
                for (Type t = m_Type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Object) && found == null; t = t.BaseType)
                    foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == want) { found = m; break; }
                m_ByName[key] = found;
            }
            return found;
        }
    }
}
