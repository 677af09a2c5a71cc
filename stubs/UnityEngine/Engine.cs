// Stand-in for the Unity engine: the player loop. Not part of Unity's API: the start program and tests drive the
// simulated frames through it (Frame, Run, RunUntil, Reset, DeltaTime).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Something a coroutine can wait on until it reports itself ready (WWW, AsyncOperation…).</summary>
    internal interface IEngineWaitable
    {
        bool IsReady { get; }
    }

    public static partial class Engine
    {
        enum Phase { Idle, Start, FixedUpdate, Update, Coroutines, LateUpdate, EndOfFrame, Destroy }

        sealed class InvokeEntry
        {
            public MonoBehaviour Target;
            public string Method;
            public float Time;
            public float Repeat;
            public bool Cancelled;
        }

        static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static List<MonoBehaviour> s_StartQueue = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static readonly List<Object> s_DestroyQueue = new List<Object>();
        static readonly List<KeyValuePair<Object, float>> s_TimedDestroys = new List<KeyValuePair<Object, float>>();
        static List<Action> s_NextFrame = new List<Action>();
        static readonly List<Action> s_EndOfFrame = new List<Action>();
        static readonly Dictionary<string, Type> s_TypeCache = new Dictionary<string, Type>();
        static Phase s_Phase = Phase.Idle;
        static bool s_InFrame;
        static float s_DeltaTime = 1f / 30f;

        /// <summary>Exceptions thrown by script callbacks during the frames (they are logged, as Unity does).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>When true, an exception thrown by a script callback is rethrown instead of only logged.</summary>
        public static bool ThrowExceptions { get; set; }

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Simulated length of one frame in seconds (1/30 by default).</summary>
        public static float DeltaTime
        {
            get { return s_DeltaTime; }
            set { s_DeltaTime = value; }
        }

        /// <summary>True while Frame() runs.</summary>
        public static bool InFrame { get { return s_InFrame; } }

        /// <summary>Stand-in parts that keep statics register here to be cleared by Reset.</summary>
        internal static event Action ResetHooks;

        // ---- the player loop ----

        /// <summary>Runs one frame: Start, FixedUpdate, Update, invokes and coroutines, LateUpdate, end of frame, destroys.</summary>
        public static void Frame()
        {
            if (s_InFrame) throw new InvalidOperationException("Engine.Frame() is not reentrant");
            s_InFrame = true;
            try
            {
                // Each frame adds exactly DeltaTime of simulated time, so timing is repeatable;
                // Unity advances by the real time the frame took.
                Time.Advance(s_DeltaTime);
                s_Phase = Phase.Start;
                var actions = s_NextFrame;
                s_NextFrame = new List<Action>();
                foreach (var a in actions) Guard(a);
                RunStarts();

                s_Phase = Phase.FixedUpdate;
                Time.s_InFixedUpdate = true;
                // FixedUpdate runs exactly once per frame here, whatever the fixed timestep; Unity
                // runs it zero or several times per frame to keep pace with real time.
                foreach (var mb in s_Behaviours.ToArray())
                    if (Runs(mb) && mb.Methods.FixedUpdate != null) Call(mb, mb.Methods.FixedUpdate);
                Time.s_InFixedUpdate = false;
                StepCoroutines(Coroutine.WaitKind.FixedUpdate);
                RunStarts();

                s_Phase = Phase.Update;
                foreach (var mb in s_Behaviours.ToArray())
                    if (Runs(mb) && mb.Methods.Update != null) Call(mb, mb.Methods.Update);

                s_Phase = Phase.Coroutines;
                RunInvokes();
                StepCoroutines(Coroutine.WaitKind.NextFrame);

                s_Phase = Phase.LateUpdate;
                foreach (var mb in s_Behaviours.ToArray())
                    if (Runs(mb) && mb.Methods.LateUpdate != null) Call(mb, mb.Methods.LateUpdate);

                s_Phase = Phase.EndOfFrame;
                StepCoroutines(Coroutine.WaitKind.EndOfFrame);
                var eof = s_EndOfFrame.ToArray();
                s_EndOfFrame.Clear();
                foreach (var a in eof) Guard(a);

                s_Phase = Phase.Destroy;
                RunDestroys();
                s_Behaviours.RemoveAll(b => b.m_Destroyed);
                s_Coroutines.RemoveAll(c => c.m_Done);
            }
            finally
            {
                s_Phase = Phase.Idle;
                s_InFrame = false;
            }
        }

        /// <summary>Runs that many frames.</summary>
        public static void Run(int frames)
        {
            for (int i = 0; i < frames; i++) Frame();
        }

        /// <summary>Runs frames until the condition holds (checked before each frame) or maxFrames ran; true when it held.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                Frame();
            }
            return condition();
        }

        /// <summary>Destroys every object without callbacks and clears the scene, Time, PlayerPrefs cache and the stand-in's statics.</summary>
        public static void Reset()
        {
            // Everything goes as in a scene change: each live object's scripts get OnDisable and OnDestroy.
            foreach (var go in s_GameObjects.ToArray())
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null) go.DestroyNow();
            foreach (var go in s_GameObjects.ToArray())
            {
                go.m_Destroyed = true;
                foreach (var c in go.m_Components) c.m_Destroyed = true;
            }
            s_GameObjects.Clear();
            s_Behaviours.Clear();
            s_StartQueue.Clear();
            foreach (var c in s_Coroutines) c.m_Done = true;
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_DestroyQueue.Clear();
            s_TimedDestroys.Clear();
            s_NextFrame.Clear();
            s_EndOfFrame.Clear();
            Exceptions.Clear();
            QuitRequested = false;
            s_DeltaTime = 1f / 30f;
            Time.ResetState();
            PlayerPrefs.ResetCache();
            Application.ResetState();
            var hooks = ResetHooks;
            if (hooks != null) hooks();
        }

        static bool Runs(MonoBehaviour mb) { return mb.m_Started && mb.m_EnabledState && !mb.m_Destroyed; }

        static void RunStarts()
        {
            while (s_StartQueue.Count > 0)
            {
                var list = s_StartQueue;
                s_StartQueue = new List<MonoBehaviour>();
                foreach (var mb in list)
                {
                    mb.m_StartQueued = false;
                    if (mb.m_Destroyed || mb.m_Started || !mb.m_EnabledState) continue;
                    mb.m_Started = true;
                    IEnumerator e = Call(mb, mb.Methods.Start) as IEnumerator;
                    if (e != null && !mb.m_Destroyed && mb.gameObject.activeInHierarchy) StartCoroutine(mb, e, "Start");
                }
            }
        }

        static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Report(e); }
        }

        static void Report(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogException(e);
            // Unity only logs a callback's exception and carries on; with ThrowExceptions set,
            // this stub instead wraps and rethrows it, which ends the current frame early.
            if (ThrowExceptions) throw new Exception("Exception in a script callback", e);
        }

        /// <summary>Calls a script method, logging what it throws as Unity does.</summary>
        internal static object Call(object target, MethodInfo method, object[] args = null)
        {
            if (method == null) return null;
            try { return method.Invoke(target, args); }
            catch (TargetInvocationException e) { Report(e.InnerException ?? e); }
            catch (ArgumentException e) { Report(e); }
            catch (TargetParameterCountException e) { Report(e); }
            return null;
        }

        /// <summary>Runs an action in the next frame, before Start (scene loads, async operations).</summary>
        internal static void NextFrame(Action a) { s_NextFrame.Add(a); }

        /// <summary>Runs an action at the end of the current frame (or of the next one between frames).</summary>
        internal static void AtEndOfFrame(Action a) { s_EndOfFrame.Add(a); }

        // ---- registry ----
        internal static void RegisterGameObject(GameObject go) { s_GameObjects.Add(go); }
        internal static void UnregisterGameObject(GameObject go) { s_GameObjects.Remove(go); }
        internal static void RegisterBehaviour(MonoBehaviour mb) { s_Behaviours.Add(mb); }
        internal static void QueueStart(MonoBehaviour mb) { s_StartQueue.Add(mb); }

        internal static GameObject[] GameObjects() { return s_GameObjects.ToArray(); }

        internal static MonoBehaviour[] Behaviours() { return s_Behaviours.ToArray(); }

        internal static IEnumerable<Object> AllLiveObjects(Type type, bool includeInactive)
        {
            foreach (var go in s_GameObjects.ToArray())
            {
                if (go.m_Destroyed || (!includeInactive && !go.activeInHierarchy)) continue;
                if (type.IsInstanceOfType(go)) { yield return go; continue; }
                foreach (var c in go.m_Components.ToArray())
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        /// <summary>A type of that short (or full) name assignable to baseType, among all loaded assemblies.</summary>
        internal static Type FindTypeByName(string name, Type baseType)
        {
            Type found;
            string key = name + "|" + baseType.FullName;
            if (s_TypeCache.TryGetValue(key, out found)) return found;
            var all = new List<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
            // assemblies loaded from files first: a copy loaded again from bytes comes after the original
            all.Sort((a, b) => (a.IsDynamic || a.Location == "" ? 1 : 0).CompareTo(b.IsDynamic || b.Location == "" ? 1 : 0));
            foreach (var asm in all)
            {
                Type[] types;
                try { types = asm.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types; }
                catch { continue; }
                foreach (var t in types)
                    if (t != null && (t.Name == name || t.FullName == name) && baseType.IsAssignableFrom(t) && !t.IsAbstract)
                    {
                        s_TypeCache[key] = t;
                        return t;
                    }
            }
            return null;
        }

        // ---- destroy ----
        internal static void QueueDestroy(Object o)
        {
            s_DestroyQueue.Add(o);
        }

        internal static void ScheduleDestroy(Object o, float time)
        {
            s_TimedDestroys.Add(new KeyValuePair<Object, float>(o, time));
        }

        static void RunDestroys()
        {
            for (int i = s_TimedDestroys.Count - 1; i >= 0; i--)
                if (s_TimedDestroys[i].Value <= Time.time)
                {
                    var o = s_TimedDestroys[i].Key;
                    s_TimedDestroys.RemoveAt(i);
                    if (!o.m_Destroyed && !o.m_PendingDestroy) { o.m_PendingDestroy = true; s_DestroyQueue.Add(o); }
                }
            while (s_DestroyQueue.Count > 0)
            {
                var list = s_DestroyQueue.ToArray();
                s_DestroyQueue.Clear();
                foreach (var o in list)
                {
                    if (o.m_Destroyed) continue;
                    try { o.DestroyNow(); }
                    catch (Exception e) { Report(e); }
                }
            }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var c = new Coroutine { m_Owner = owner, m_Routine = routine, m_MethodName = methodName };
            s_Coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (var c in s_Coroutines)
                if (c.m_Owner == (object)owner && !c.m_Done && (which == null || which(c))) c.m_Done = true;
        }

        static int ResumeFrameFor(Coroutine.WaitKind kind)
        {
            int frame = Time.frameCount;
            if (kind == Coroutine.WaitKind.EndOfFrame && s_InFrame && s_Phase < Phase.EndOfFrame) return frame;
            return frame + 1;
        }

        static void Step(Coroutine c)
        {
            if (c.m_Done) return;
            bool more;
            try { more = c.m_Routine.MoveNext(); }
            catch (Exception e) { more = false; Report(e); }
            if (!more || c.m_Done) { c.m_Done = true; return; }
            object y = c.m_Routine.Current;
            c.m_WaitOn = null;
            c.m_Wait = Coroutine.WaitKind.NextFrame;
            if (y is WaitForSeconds)
            {
                c.m_Wait = Coroutine.WaitKind.Seconds;
                c.m_ResumeTime = Time.time + ((WaitForSeconds)y).m_Seconds;
            }
            else if (y is WaitForEndOfFrame) c.m_Wait = Coroutine.WaitKind.EndOfFrame;
            else if (y is WaitForFixedUpdate) c.m_Wait = Coroutine.WaitKind.FixedUpdate;
            else if (y is Coroutine || y is IEngineWaitable || y is CustomYieldInstruction)
            {
                c.m_Wait = Coroutine.WaitKind.Until;
                c.m_WaitOn = y;
            }
            else if (y is IEnumerator)
            {
                c.m_Wait = Coroutine.WaitKind.Until;
                c.m_WaitOn = StartCoroutine(c.m_Owner, (IEnumerator)y, null);
            }
            c.m_ResumeFrame = ResumeFrameFor(c.m_Wait);
        }

        static bool Ready(Coroutine c)
        {
            if (Time.frameCount < c.m_ResumeFrame) return false;
            switch (c.m_Wait)
            {
                case Coroutine.WaitKind.Seconds: return Time.time >= c.m_ResumeTime;
                case Coroutine.WaitKind.Until:
                    object w = c.m_WaitOn;
                    if (w is Coroutine) return ((Coroutine)w).m_Done;
                    if (w is IEngineWaitable) return ((IEngineWaitable)w).IsReady;
                    if (w is CustomYieldInstruction) return !((CustomYieldInstruction)w).keepWaiting;
                    return true;
                default: return true;
            }
        }

        static void StepCoroutines(Coroutine.WaitKind phase)
        {
            foreach (var c in s_Coroutines.ToArray())
            {
                if (c.m_Done) continue;
                // Only a destroyed owner ends a coroutine here; in Unity, deactivating the owner's
                // GameObject also stops its coroutines.
                if (c.m_Owner == null || c.m_Owner.m_Destroyed) { c.m_Done = true; continue; }
                bool mine = phase == Coroutine.WaitKind.NextFrame
                    ? c.m_Wait != Coroutine.WaitKind.EndOfFrame && c.m_Wait != Coroutine.WaitKind.FixedUpdate
                    : c.m_Wait == phase;
                if (mine && Ready(c)) Step(c);
            }
        }

        // ---- invoke ----
        internal static void AddInvoke(MonoBehaviour mb, string method, float delay, float repeat)
        {
            s_Invokes.Add(new InvokeEntry { Target = mb, Method = method, Time = Time.time + delay, Repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour mb, string method)
        {
            foreach (var e in s_Invokes)
                if (e.Target == (object)mb && (method == null || e.Method == method)) e.Cancelled = true;
            s_Invokes.RemoveAll(e => e.Cancelled);
        }

        internal static bool IsInvoking(MonoBehaviour mb, string method)
        {
            foreach (var e in s_Invokes)
                if (!e.Cancelled && e.Target == (object)mb && (method == null || e.Method == method)) return true;
            return false;
        }

        static void RunInvokes()
        {
            foreach (var e in s_Invokes.ToArray())
            {
                if (e.Cancelled || e.Time > Time.time) continue;
                if (e.Target.m_Destroyed) { e.Cancelled = true; continue; }
                if (e.Repeat > 0f)
                {
                    e.Time += e.Repeat;
                    if (e.Time <= Time.time) e.Time = Time.time + e.Repeat;
                }
                else e.Cancelled = true;
                if (!e.Target.CallByName(e.Method, null, false))
                    Debug.LogError("Trying to Invoke method: " + e.Target.GetType().Name + "." + e.Method + " couldn't be called.");
            }
            s_Invokes.RemoveAll(e => e.Cancelled);
        }
    }
}
