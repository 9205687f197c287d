// Stand-in for the Unity engine (Light, ParticleSystem, ParticleEmitter, Gizmos): written for this project's build, not Unity's
// code. Nothing is drawn or heard; state is kept as set. Particle systems keep time with the scaled frame time: emitting for
// `duration` (or until stopped, when looping), alive while emitting and for startLifetime after the last particle was made.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum LightRenderMode { Auto = 0, ForcePixel = 1, ForceVertex = 2 }

    public sealed class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1f;
        public LightRenderMode renderMode;
    }

    public sealed class ParticleSystem : Component
    {
        public bool loop = true;
        // Unity reads the duration from the asset; here it can be set.
        public float duration = 5f;
        public float startLifetime = 5f;
        public float emissionRate = 10f;
        public bool enableEmission = true;
        public bool playOnAwake = true;

        [NonSerialized] bool m_Playing, m_Emitting, m_Paused, m_Touched;
        [NonSerialized] float m_Clock, m_Time, m_AliveUntil = float.NegativeInfinity;
        [NonSerialized] int m_LastFrame = int.MinValue;


        IEnumerable<ParticleSystem> Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };
        }
        public void Play() { Play(true); }
        public void Play(bool withChildren) { foreach (var s in Systems(withChildren)) s.Start(); }
        public bool IsAlive(bool withChildren) { return Systems(withChildren).Any(s => s.m_Emitting || s.m_Clock < s.m_AliveUntil); }

        void Start()
        {
            m_Touched = true;
            if (m_Paused) { m_Paused = false; return; }
            if (m_Playing) return;
            m_Playing = m_Emitting = true; m_Time = 0f;
            Emitted();
        }
        void Emitted() { if (enableEmission && emissionRate > 0f) m_AliveUntil = Math.Max(m_AliveUntil, m_Clock + startLifetime); }

        internal override void EngineUpdate(float dt)
        {
            int frame = Time.frameCount;
            if (m_LastFrame != frame - 1 && m_LastFrame != frame && !m_Touched && playOnAwake)
            {
                // Not updated last frame: the object has just become active, and the system starts over.
                m_Playing = m_Emitting = m_Paused = false; m_AliveUntil = float.NegativeInfinity;
                Start();
            }
            m_LastFrame = frame; m_Touched = false;
            if (m_Paused) return;
            m_Clock += dt;
            if (m_Emitting)
            {
                m_Time += dt;
                if (!loop && m_Time >= duration) { m_Time = duration; m_Emitting = false; }
                Emitted();
            }
            if (m_Playing && !m_Emitting && m_Clock >= m_AliveUntil) m_Playing = false;
        }
    }

    // The legacy emitter: Emit() makes between minEmission and maxEmission particles living between minEnergy and maxEnergy seconds.
    public class ParticleEmitter : Component
    {
        static readonly System.Random s_Random = new System.Random(1);
        public bool emit = true;
        public float minEmission = 50f, maxEmission = 50f;
        public float minEnergy = 3f, maxEnergy = 3f;
        public bool enabled = true;

        [NonSerialized] float m_Clock, m_Carry;
        [NonSerialized] List<KeyValuePair<float, int>> m_Alive = new List<KeyValuePair<float, int>>();

        internal override bool IsEnabled { get { return enabled; } }
        public void Emit() { Emit((int)Math.Round(Between(minEmission, maxEmission))); }
        public void Emit(int count)
        {
            if (count <= 0) return;
            m_Alive.Add(new KeyValuePair<float, int>(m_Clock + Between(minEnergy, maxEnergy), count));
        }
        static float Between(float a, float b) { return a + (b - a) * (float)s_Random.NextDouble(); }

        internal override void EngineUpdate(float dt)
        {
            m_Clock += dt;
            m_Alive.RemoveAll(a => a.Key <= m_Clock);
            if (!emit) { m_Carry = 0f; return; }
            m_Carry += Between(minEmission, maxEmission) * dt;
            int n = (int)m_Carry;
            m_Carry -= n;
            Emit(n);
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}
