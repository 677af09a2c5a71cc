// Stand-in for the Unity engine (UnityEngine.dll): the legacy Animation component and its states. Nothing is animated:
// a state keeps its time, speed and wrap mode; a looping state's time keeps counting (normalizedTime 2.3 is the third
// cycle), a clamped one stops once its clip's length has passed and keeps its end time until the next step rewinds it,
// as Unity does. A state is asked for by the name of a clip the component holds; any other name gives null.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
    public enum AnimationBlendMode { Blend = 0, Additive = 1 }
    public enum AnimationCullingType { AlwaysAnimate = 0, BasedOnRenderers = 1, BasedOnClipBounds = 2, BasedOnUserBounds = 3 }

    public partial class TrackedReference
    {
        public static implicit operator bool(TrackedReference exists) { return !ReferenceEquals(exists, null); }
    }

    public sealed partial class AnimationClip : Object
    {
        internal float m_Length;

        public AnimationClip() { }

        /// <summary>Length in seconds (settable here: no clip is imported).</summary>
        public float length { get { return m_Length; } set { m_Length = value; } }
        public float frameRate { get; set; } = 30f;
        public WrapMode wrapMode { get; set; }
        public bool legacy { get; set; } = true;
        public Bounds localBounds { get; set; }
        public void EnsureQuaternionContinuity() { }
        /// <summary>
        /// Unity removes the clip's curves here, but this stub stores none, so m_Length keeps its
        /// value.
        /// </summary>
        public void ClearCurves() { }
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            if (curve != null && curve.length > 0) m_Length = Math.Max(m_Length, curve[curve.length - 1].time);
        }
        /// <summary>
        /// Nothing is applied to go here. Unity poses the object as the clip stands at that time.
        /// </summary>
        public void SampleAnimation(GameObject go, float time) { }
    }

    public sealed partial class AnimationState : TrackedReference
    {
        internal Animation m_Owner;
        float m_Time, m_LastSync;
        internal bool m_Playing;
        bool m_Ended;

        public string name { get; set; }
        public AnimationClip clip { get; internal set; }
        public float speed { get { return m_Speed; } set { Sync(); m_Speed = value; } }
        float m_Speed = 1f;
        public float weight { get; set; } = 1f;
        public int layer { get; set; }
        public WrapMode wrapMode { get; set; }
        public AnimationBlendMode blendMode { get; set; }
        public bool enabled { get { return m_Playing; } set { Sync(); m_Playing = value; } }
        public float length { get { return clip == null ? 0f : clip.length; } }

        public float time
        {
            get { Sync(); return m_Time; }
            set { Sync(); m_Time = value; }
        }

        public float normalizedTime
        {
            get { float l = length; return l > 0f ? time / l : 0f; }
            set { time = value * length; }
        }

        public float normalizedSpeed
        {
            get { float l = length; return l > 0f ? speed / l : 0f; }
            set { speed = value * length; }
        }

        public void AddMixingTransform(Transform mix) { }
        public void AddMixingTransform(Transform mix, bool recursive) { }
        public void RemoveMixingTransform(Transform mix) { }

        internal bool IsPlaying { get { Sync(); return m_Playing; } }

        internal void Start()
        {
            Sync();
            m_Playing = true;
            m_Ended = false;
            if (m_Speed < 0f && m_Time <= 0f) m_Time = length;
            else if (m_Speed >= 0f && m_Time >= length && EffectiveWrap() != WrapMode.ClampForever) m_Time = 0f;
        }

        internal void Halt() { Sync(); m_Playing = false; m_Ended = false; m_Time = 0f; }

        WrapMode EffectiveWrap()
        {
            WrapMode w = wrapMode != WrapMode.Default ? wrapMode : m_Owner != null ? m_Owner.wrapMode : WrapMode.Default;
            if (w == WrapMode.Default && clip != null) w = clip.wrapMode;
            return w;
        }

        /// <summary>Advances the state's time to the current simulated time.</summary>
        void Sync()
        {
            float now = Time.time;
            float dt = now - m_LastSync;
            m_LastSync = now;
            if (m_Ended && dt > 0f) { m_Ended = false; m_Time = 0f; }
            if (!m_Playing || dt <= 0f) return;
            m_Time += dt * m_Speed;
            float l = length;
            WrapMode w = EffectiveWrap();
            if (w == WrapMode.Loop || w == WrapMode.PingPong) return;
            if (w == WrapMode.ClampForever) { m_Time = Mathf.Clamp(m_Time, 0f, l); return; }
            if (m_Speed >= 0f && m_Time >= l || m_Speed < 0f && m_Time <= 0f)
            {
                m_Playing = false;
                m_Ended = true;
            }
        }
    }

    public sealed partial class Animation : Behaviour, IEnumerable
    {
        List<AnimationState> m_States = new List<AnimationState>();
        bool m_AutoPlayed;
        List<KeyValuePair<string, PlayMode>> m_Queue = new List<KeyValuePair<string, PlayMode>>();

        AnimationClip m_Clip;

        /// <summary>The default clip; set, it is one of the component's clips (as Unity's default clip is).</summary>
        public AnimationClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; if (value != null && GetClip(value.name) == null) AddClip(value, value.name); }
        }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        public bool animatePhysics { get; set; }
        public AnimationCullingType cullingType { get; set; }
        public Bounds localBounds { get; set; }

        /// <summary>The state of that name; null when the component holds no clip of that name.</summary>
        public AnimationState this[string name]
        {
            get
            {
                foreach (var s in m_States) if (s.name == name) return s;
                return null;
            }
        }

        AnimationState AddState(AnimationClip c, string name)
        {
            // As Unity's, a new state takes its clip's wrap mode.
            var st = new AnimationState { name = name, clip = c, wrapMode = c != null ? c.wrapMode : WrapMode.Default, m_Owner = this };
            m_States.Add(st);
            return st;
        }

        public bool isPlaying
        {
            get
            {
                RunQueue();
                foreach (var s in m_States) if (s.IsPlaying) return true;
                return false;
            }
        }

        public bool IsPlaying(string name)
        {
            RunQueue();
            foreach (var s in m_States) if (s.name == name) return s.IsPlaying;
            return false;
        }

        public bool Play() { return clip != null && Play(clip.name, PlayMode.StopSameLayer); }
        public bool Play(PlayMode mode) { return clip != null && Play(clip.name, mode); }
        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }

        public bool Play(string animation, PlayMode mode)
        {
            AnimationState st = this[animation];
            if (st == null) return false;
            foreach (var s in m_States)
                if (s != st && (mode == PlayMode.StopAll || s.layer == st.layer)) s.Halt();
            st.Start();
            return true;
        }

        /// <summary>
        /// Fade lengths are ignored, so the state starts at once and other states on its layer
        /// halt. Unity fades between the states over fadeLength.
        /// </summary>
        public void CrossFade(string animation) { Play(animation); }
        public void CrossFade(string animation, float fadeLength) { Play(animation); }
        public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation, mode); }
        /// <summary>
        /// The state simply starts: its weight is untouched and no other state is halted. Unity
        /// instead blends the state toward targetWeight over the fade length.
        /// </summary>
        public void Blend(string animation) { if (this[animation] != null) this[animation].Start(); }
        public void Blend(string animation, float targetWeight) { Blend(animation); }
        public void Blend(string animation, float targetWeight, float fadeLength) { Blend(animation); }

        public AnimationState PlayQueued(string animation) { return PlayQueued(animation, QueueMode.CompleteOthers, PlayMode.StopSameLayer); }
        public AnimationState PlayQueued(string animation, QueueMode queue) { return PlayQueued(animation, queue, PlayMode.StopSameLayer); }

        /// <summary>
        /// The named state itself is returned and later restarted, so it is not cloned. Unity plays
        /// a queued animation through a duplicate state and returns that duplicate.
        /// </summary>
        public AnimationState PlayQueued(string animation, QueueMode queue, PlayMode mode)
        {
            AnimationState st = this[animation];
            if (st == null) return null;
            if (queue == QueueMode.PlayNow || !isPlaying) Play(animation, mode);
            else m_Queue.Add(new KeyValuePair<string, PlayMode>(animation, mode));
            return st;
        }

        public AnimationState CrossFadeQueued(string animation) { return PlayQueued(animation); }
        public AnimationState CrossFadeQueued(string animation, float fadeLength) { return PlayQueued(animation); }
        public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue) { return PlayQueued(animation, queue); }

        /// <summary>Starts the next queued animation once nothing plays.</summary>
        void RunQueue()
        {
            while (m_Queue.Count > 0)
            {
                foreach (var s in m_States) if (s.IsPlaying) return;
                var next = m_Queue[0];
                m_Queue.RemoveAt(0);
                Play(next.Key, next.Value);
            }
        }

        public void Stop()
        {
            m_Queue.Clear();
            foreach (var s in m_States) s.Halt();
        }

        public void Stop(string name)
        {
            foreach (var s in m_States) if (s.name == name) s.Halt();
        }

        public void Rewind() { foreach (var s in m_States) s.time = 0f; }
        public void Rewind(string name) { foreach (var s in m_States) if (s.name == name) s.time = 0f; }
        /// <summary>
        /// This does nothing, as nothing is animated. Unity writes the current state of every
        /// animation onto the object here.
        /// </summary>
        public void Sample() { }
        public void SyncLayer(int layer) { }

        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null) return;
            RemoveClip(newName);
            AddState(clip, newName);
        }

        /// <summary>
        /// The frame range is ignored, and the whole clip is added under newName. Unity builds a
        /// new clip from firstFrame to lastFrame only.
        /// </summary>
        public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame) { AddClip(clip, newName); }
        public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame, bool addLoopFrame) { AddClip(clip, newName); }

        public void RemoveClip(string clipName) { m_States.RemoveAll(s => s.name == clipName); }
        public void RemoveClip(AnimationClip clip) { m_States.RemoveAll(s => s.clip == clip); }
        public int GetClipCount() { return m_States.Count; }

        public AnimationClip GetClip(string name)
        {
            foreach (var s in m_States) if (s.name == name) return s.clip;
            return null;
        }

        public IEnumerator GetEnumerator() { return m_States.ToArray().GetEnumerator(); }

        internal override void RefreshState()
        {
            if (!m_AutoPlayed && playAutomatically && clip != null && isActiveAndEnabled)
            {
                m_AutoPlayed = true;
                if (GetClip(clip.name) == null) AddClip(clip, clip.name);
                Play(clip.name);
            }
        }

        internal override void ResetForClone()
        {
            var list = new List<AnimationState>();
            foreach (var s in m_States)
                list.Add(new AnimationState { name = s.name, clip = s.clip, speed = s.speed, wrapMode = s.wrapMode, layer = s.layer, m_Owner = this });
            m_States = list;
            m_Queue = new List<KeyValuePair<string, PlayMode>>();
            m_AutoPlayed = false;
        }
    }
}
