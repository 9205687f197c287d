// Stand-in for the Unity engine (UnityEngine.AnimationCurve, UnityEngine.Keyframe): written for this project's build, not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        float m_Time, m_Value, m_InTangent, m_OutTangent;

        public Keyframe(float time, float value) { m_Time = time; m_Value = value; m_InTangent = 0f; m_OutTangent = 0f; }
        public Keyframe(float time, float value, float inTangent, float outTangent) { m_Time = time; m_Value = value; m_InTangent = inTangent; m_OutTangent = outTangent; }

        public float time { get => m_Time; set => m_Time = value; }
        public float value { get => m_Value; set => m_Value = value; }
        public float inTangent { get => m_InTangent; set => m_InTangent = value; }
        public float outTangent { get => m_OutTangent; set => m_OutTangent = value; }
    }

    [Serializable]
    public class AnimationCurve
    {
        readonly List<Keyframe> m_Keys = new List<Keyframe>();

        public AnimationCurve(params Keyframe[] keys) { SetKeys(keys); }

        void SetKeys(Keyframe[] keys)
        {
            m_Keys.Clear();
            if (keys == null) return;
            m_Keys.AddRange(keys);
            // Stable sort by time.
            var sorted = new List<(Keyframe k, int i)>();
            for (int i = 0; i < m_Keys.Count; i++) sorted.Add((m_Keys[i], i));
            sorted.Sort((a, b) => a.k.time != b.k.time ? a.k.time.CompareTo(b.k.time) : a.i.CompareTo(b.i));
            for (int i = 0; i < sorted.Count; i++) m_Keys[i] = sorted[i].k;
        }

        /// <summary>
        /// This stub's Evaluate uses plain cubic Hermite interpolation between neighbouring keys
        /// and has no weighted tangents, unlike Unity's curves, whose keyframes also carry tangent
        /// weights.
        /// </summary>
        public float Evaluate(float time)
        {
            int n = m_Keys.Count;
            if (n == 0) return 0f;
            if (n == 1 || time <= m_Keys[0].time) return m_Keys[0].value;
            if (time >= m_Keys[n - 1].time) return m_Keys[n - 1].value;
            int lo = 0, hi = n - 1;
            while (hi - lo > 1) { int mid = (lo + hi) >> 1; if (m_Keys[mid].time <= time) lo = mid; else hi = mid; }
            Keyframe l = m_Keys[lo], r = m_Keys[hi];
            float dx = r.time - l.time;
            if (dx <= 0f) return r.value;
            float m1 = l.outTangent * dx, m2 = r.inTangent * dx;
            if (float.IsInfinity(m1) || float.IsInfinity(m2)) return l.value;
            float t = (time - l.time) / dx, t2 = t * t, t3 = t2 * t;
            float a = 2f * t3 - 3f * t2 + 1f, b = t3 - 2f * t2 + t, c = t3 - t2, d = -2f * t3 + 3f * t2;
            return a * l.value + b * m1 + c * m2 + d * r.value;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
        }
    }
}
