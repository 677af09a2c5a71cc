// Stand-in for the Unity engine (UnityEngine.dll): ParticleSystem. Nothing is simulated on screen: it keeps its settings,
// plays until its duration (plus start delay) has passed unless it loops, and keeps the particles emitted or set on it
// until their lifetime runs out in simulated time.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemSimulationSpace { Local = 0, World = 1 }

    public sealed partial class ParticleSystem : Component
    {
        public partial struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public float lifetime { get; set; }
            public float startLifetime { get; set; }
            public float size { get; set; }
            public float startSize { get { return size; } set { size = value; } }
            public float rotation { get; set; }
            public float angularVelocity { get; set; }
            public Color32 color { get; set; }
            public uint randomSeed { get; set; }
            public float remainingLifetime { get { return lifetime; } set { lifetime = value; } }
        }

        List<Particle> m_Particles = new List<Particle>();
        float m_LastAge;
        float m_PlayStart = -1f, m_PausedAt = -1f;

        public float duration { get; set; } = 5f;
        public bool loop { get; set; } = true;
        public bool playOnAwake { get; set; } = true;
        public float startDelay { get; set; }
        public float startLifetime { get; set; } = 5f;
        public float startSpeed { get; set; } = 5f;
        public float startSize { get; set; } = 1f;
        public float startRotation { get; set; }
        public Color startColor { get; set; } = Color.white;
        public float gravityModifier { get; set; }
        public float playbackSpeed { get; set; } = 1f;
        public int maxParticles { get; set; } = 1000;
        /// <summary>
        /// emissionRate only keeps its value. A playing system never emits particles over time
        /// here, while a playing Unity system emits at this rate.
        /// </summary>
        public float emissionRate { get; set; } = 10f;
        public bool enableEmission { get; set; } = true;
        public ParticleSystemSimulationSpace simulationSpace { get; set; }
        public uint randomSeed { get; set; }

        float Elapsed { get { return ((m_PausedAt >= 0f ? m_PausedAt : Time.time) - m_PlayStart) * playbackSpeed; } }

        /// <summary>
        /// A non-looping system stops counting as playing once its start delay plus duration has
        /// passed, even while its particles are still alive. Unity keeps isPlaying true until they
        /// die.
        /// </summary>
        public bool isPlaying { get { return m_PlayStart >= 0f && m_PausedAt < 0f && (loop || Elapsed < startDelay + duration); } }
        public bool isPaused { get { return m_PausedAt >= 0f; } }
        public bool isStopped { get { return !isPlaying && !isPaused; } }
        public bool isEmitting { get { return isPlaying && enableEmission; } }

        public float time
        {
            get { if (m_PlayStart < 0f) return 0f; float t = Mathf.Max(0f, Elapsed - startDelay); return loop && duration > 0f ? Mathf.Repeat(t, duration) : Mathf.Min(t, duration); }
            set { m_PlayStart = Time.time - (value + startDelay) / Mathf.Max(0.0001f, playbackSpeed); }
        }

        public int particleCount { get { Age(); return m_Particles.Count; } }

        void Age()
        {
            float now = Time.time, dt = (now - m_LastAge) * playbackSpeed;
            m_LastAge = now;
            if (dt <= 0f || m_PausedAt >= 0f) return;
            for (int i = m_Particles.Count - 1; i >= 0; i--)
            {
                Particle p = m_Particles[i];
                p.lifetime -= dt;
                p.position += p.velocity * dt;
                if (p.lifetime <= 0f) m_Particles.RemoveAt(i);
                else m_Particles[i] = p;
            }
        }

        IEnumerable<ParticleSystem> Systems(bool withChildren)
        {
            if (!withChildren) { yield return this; yield break; }
            foreach (var ps in gameObject.GetComponentsInChildren<ParticleSystem>(true)) yield return ps;
        }

        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            foreach (var ps in Systems(withChildren))
            {
                if (ps.m_PausedAt >= 0f) { ps.m_PlayStart += Time.time - ps.m_PausedAt; ps.m_PausedAt = -1f; }
                else if (!ps.isPlaying) ps.m_PlayStart = Time.time;
            }
        }

        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { foreach (var ps in Systems(withChildren)) { ps.m_PlayStart = -1f; ps.m_PausedAt = -1f; } }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren) { foreach (var ps in Systems(withChildren)) if (ps.isPlaying) { ps.Age(); ps.m_PausedAt = Time.time; } }
        public void Clear() { Clear(true); }
        public void Clear(bool withChildren) { foreach (var ps in Systems(withChildren)) ps.m_Particles.Clear(); }
        public bool IsAlive() { return IsAlive(true); }
        public bool IsAlive(bool withChildren) { foreach (var ps in Systems(withChildren)) if (ps.isPlaying || ps.particleCount > 0) return true; return false; }
        public void Simulate(float t) { Simulate(t, true, true); }
        public void Simulate(float t, bool withChildren) { Simulate(t, withChildren, true); }
        /// <summary>
        /// The restart argument is ignored, and each system's time is set to t even when restart is
        /// false; Unity instead advances by t in that case. No particles are aged or emitted here.
        /// </summary>
        public void Simulate(float t, bool withChildren, bool restart) { foreach (var ps in Systems(withChildren)) { ps.time = t; ps.m_PausedAt = Time.time; } }

        /// <summary>
        /// Each particle emitted here starts at the system's origin and moves straight along
        /// forward at startSpeed. Unity places particles by its shape module and randomness.
        /// </summary>
        public void Emit(int count)
        {
            Age();
            for (int i = 0; i < count && m_Particles.Count < maxParticles; i++)
                m_Particles.Add(new Particle
                {
                    position = simulationSpace == ParticleSystemSimulationSpace.World ? transform.position : Vector3.zero,
                    velocity = Vector3.forward * startSpeed, lifetime = startLifetime, startLifetime = startLifetime,
                    size = startSize, rotation = startRotation, color = startColor
                });
        }

        public void Emit(Particle particle) { Age(); if (m_Particles.Count < maxParticles) m_Particles.Add(particle); }

        public void Emit(Vector3 position, Vector3 velocity, float size, float lifetime, Color32 color)
        {
            Emit(new Particle { position = position, velocity = velocity, size = size, lifetime = lifetime, startLifetime = lifetime, color = color });
        }

        public int GetParticles(Particle[] particles)
        {
            Age();
            int n = System.Math.Min(particles.Length, m_Particles.Count);
            for (int i = 0; i < n; i++) particles[i] = m_Particles[i];
            return n;
        }

        public void SetParticles(Particle[] particles, int size)
        {
            Age();
            m_Particles.Clear();
            for (int i = 0; i < size && i < particles.Length; i++) if (particles[i].lifetime > 0f) m_Particles.Add(particles[i]);
        }

        internal override void ResetForClone()
        {
            m_Particles = new List<Particle>();
            m_PlayStart = -1f; m_PausedAt = -1f;
        }
    }
}
