// Stand-in for the Unity engine (Animation, AnimationState, AnimationClip, AnimationEvent, WrapMode): written for this project's build,
// not Unity's code. Nothing is drawn or heard; state is kept as set. Clips carry no curves: an Animation keeps each state's time
// (advanced once a frame by the engine with the scaled delta time) and sends the clip's events as time passes them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public sealed class AnimationEvent
    {
        public float time;
        public string functionName = "";
        public string stringParameter = "";
        public float floatParameter;
        public int intParameter;
        public Object objectReferenceParameter;
    }

    public sealed class AnimationClip : Object
    {
        readonly List<AnimationEvent> m_Events = new List<AnimationEvent>();
        // Stand-in: Unity computes the length from the curves; here the host sets it.
        public float length { get; set; }
        public WrapMode wrapMode { get; set; }
        /// <summary>
        /// Events can only be added here; Unity's clip also exposes them as its events array, which
        /// can be read and replaced.
        /// </summary>
        public void AddEvent(AnimationEvent evt) { if (evt != null) m_Events.Add(evt); }
        internal List<AnimationEvent> SortedEvents { get { return m_Events.OrderBy(e => e.time).ToList(); } }
    }

    public sealed class AnimationState
    {
        internal readonly Animation m_Owner;
        internal float m_Time, m_FadeTarget = 1f, m_FadeSpeed;
        internal bool m_Enabled, m_Fresh, m_StopWhenFaded;
        internal int m_Session;
        internal AnimationState(Animation owner, AnimationClip clip, string name)
        {
            m_Owner = owner; this.clip = clip; this.name = name; wrapMode = clip.wrapMode;
        }

        public AnimationClip clip { get; private set; }
        public string name { get; set; }
        public float speed { get; set; } = 1f;
        public float weight { get; set; }
        public int layer { get; set; }
        public WrapMode wrapMode { get; set; }
        public float length { get { return clip.length; } }
        public float time { get { return m_Time; } set { m_Time = value; m_Session++; } }
        public float normalizedTime { get { return length > 0f ? m_Time / length : 0f; } set { time = value * length; } }
        public float normalizedSpeed { get { return length > 0f ? speed / length : 0f; } set { speed = value * length; } }

        internal void Start()
        {
            if (!m_Enabled) { m_Enabled = true; m_Fresh = true; m_Session++; }
            m_FadeSpeed = 0f; m_StopWhenFaded = false; weight = 1f;
        }
        internal void Stop() { m_Enabled = false; m_Time = 0f; weight = 0f; m_FadeSpeed = 0f; m_StopWhenFaded = false; m_Session++; }
        internal void FadeTo(float target, float seconds, bool stopAtZero)
        {
            if (seconds <= 0f) { weight = target; if (target <= 0f && stopAtZero) Stop(); return; }
            m_FadeTarget = target; m_FadeSpeed = Math.Abs(target - weight) / seconds; m_StopWhenFaded = stopAtZero;
        }
        WrapMode Effective
        {
            get
            {
                WrapMode w = wrapMode != WrapMode.Default ? wrapMode : m_Owner.wrapMode;
                return w == WrapMode.Default ? WrapMode.Once : w;
            }
        }

        internal void Advance(float dt)
        {
            if (m_FadeSpeed > 0f)
            {
                weight = Mathf.MoveTowards(weight, m_FadeTarget, m_FadeSpeed * dt);
                if (weight == m_FadeTarget)
                {
                    m_FadeSpeed = 0f;
                    if (weight <= 0f && m_StopWhenFaded) { Stop(); return; }
                }
            }
            float L = length, t0 = m_Time, t1 = t0 + dt * speed;
            WrapMode w = Effective;
            bool ends = w == WrapMode.Once && (speed >= 0f ? t1 >= L : t1 <= 0f);
            m_Time = t1;
            int session = m_Session;
            foreach (var e in Passed(t0, t1, L, w))
            {
                Animation.SendEvent(m_Owner.gameObject, e);
                if (m_Session != session || !m_Enabled || m_Owner.m_Destroyed || !m_Owner.gameObject.activeInHierarchy) return;
            }
            m_Fresh = false;
            if (ends) Stop();
        }

        // The clip's events whose time lies between t0 (excluded, unless the state has just started) and t1, in the order passed.
        List<AnimationEvent> Passed(float t0, float t1, float L, WrapMode w)
        {
            var hits = new List<KeyValuePair<float, AnimationEvent>>();
            var events = clip.SortedEvents;
            if (events.Count == 0) return new List<AnimationEvent>();
            bool forward = t1 >= t0;
            float lo = Math.Min(t0, t1), hi = Math.Max(t0, t1);
            foreach (var e in events)
            {
                float et = L > 0f ? Mathf.Clamp(e.time, 0f, L) : 0f;
                var at = new List<float>();
                if (L <= 0f || w == WrapMode.Once || w == WrapMode.ClampForever) at.Add(et);
                else
                {
                    float period = w == WrapMode.PingPong ? 2f * L : L;
                    int k0 = (int)Math.Floor(lo / period) - 1, k1 = Math.Min((int)Math.Floor(hi / period) + 1, k0 + 200);
                    for (int k = k0; k <= k1; k++)
                    {
                        at.Add(k * period + et);
                        if (w == WrapMode.PingPong && et > 0f && et < L) at.Add(k * period + 2f * L - et);
                    }
                }
                foreach (float a in at)
                {
                    // A state just started also sends the events at its start time (not an end event wrapped onto it).
                    bool start = m_Fresh && a == t0 && a == et;
                    bool inside = forward ? (a > t0 || start) && a <= t1 : (a < t0 || start) && a >= t1;
                    if (inside) hits.Add(new KeyValuePair<float, AnimationEvent>(a, e));
                }
            }
            var ordered = forward ? hits.OrderBy(h => h.Key) : hits.OrderByDescending(h => h.Key);
            return ordered.Select(h => h.Value).ToList();
        }
    }

    public sealed class Animation : Behaviour
    {
        AnimationClip m_Clip;
        List<AnimationClip> m_Clips = new List<AnimationClip>();
        List<string> m_Names = new List<string>();
        WrapMode m_WrapMode;
        public bool playAutomatically = true;
        [NonSerialized] List<AnimationState> m_States;
        [NonSerialized] int m_LastFrame = int.MinValue;

        List<AnimationState> States
        {
            get
            {
                if (m_States == null)
                {
                    m_States = new List<AnimationState>();
                    for (int i = 0; i < m_Clips.Count; i++) if (m_Clips[i] != null) m_States.Add(new AnimationState(this, m_Clips[i], m_Names[i]));
                }
                return m_States;
            }
        }

        // The default clip; setting it also lists it, as the editor does.
        public AnimationClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; if (value != null && !m_Clips.Contains(value)) AddClip(value, value.name); }
        }
        public WrapMode wrapMode
        {
            get { return m_WrapMode; }
            set { m_WrapMode = value; foreach (var s in States) s.wrapMode = value; }
        }
        public bool isPlaying { get { return States.Any(s => s.m_Enabled); } }
        public bool IsPlaying(string name) { var s = this[name]; return s != null && s.m_Enabled; }
        public AnimationState this[string name] { get { return States.FirstOrDefault(s => s.name == name); } }

        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null) { Debug.LogError("AddClip: clip is null"); return; }
            RemoveClip(newName);
            m_Clips.Add(clip); m_Names.Add(newName);
            if (m_States != null) m_States.Add(new AnimationState(this, clip, newName));
        }
        public void RemoveClip(string clipName)
        {
            for (int i = m_Names.Count - 1; i >= 0; i--) if (m_Names[i] == clipName) { m_Names.RemoveAt(i); m_Clips.RemoveAt(i); }
            m_States?.RemoveAll(s => s.name == clipName);
        }

        public bool Play() { return m_Clip != null && Play(m_Clip.name); }
        /// <summary>
        /// Unity's Play also takes a PlayMode argument; here there is none, so states playing on
        /// the same layer are always stopped.
        /// </summary>
        public bool Play(string animation)
        {
            var s = Find(animation);
            if (s == null || !gameObject.activeInHierarchy) return false;
            foreach (var o in States) if (o != s && o.layer == s.layer && o.m_Enabled) o.Stop();
            s.Start();
            return true;
        }
        /// <summary>
        /// Unity's CrossFade also takes a PlayMode and has a default fade of 0.3 seconds; here both
        /// are absent, so the fade length must be given and states on the same layer are always
        /// faded out.
        /// </summary>
        public void CrossFade(string animation, float fadeLength)
        {
            var s = Find(animation);
            if (s == null) return;
            foreach (var o in States) if (o != s && o.layer == s.layer && o.m_Enabled) o.FadeTo(0f, fadeLength, true);
            if (!s.m_Enabled) { s.Start(); s.weight = fadeLength > 0f ? 0f : 1f; }
            s.FadeTo(1f, fadeLength, false);
        }
        public void Stop() { foreach (var s in States) s.Stop(); }
        public void Stop(string name) { this[name]?.Stop(); }
        public void Rewind(string name) { var s = this[name]; if (s != null) s.time = 0f; }

        AnimationState Find(string name)
        {
            if (name == null && m_Clip != null) name = m_Clip.name;
            var s = this[name];
            if (s == null && m_Clip != null && name == m_Clip.name) { AddClip(m_Clip, name); s = this[name]; }
            if (s == null)
                Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!\nPlease attach an animation clip with the name '"
                    + name + "' or call this function only for existing animations.");
            return s;
        }

        internal override void EngineUpdate(float dt)
        {
            int frame = Time.frameCount;
            // Not updated last frame: the object has just become active (or was just made): the default clip starts by itself.
            if (m_LastFrame != frame - 1 && m_LastFrame != frame && playAutomatically && m_Clip != null && !isPlaying) Play();
            m_LastFrame = frame;
            foreach (var s in States.ToList())
            {
                if (!s.m_Enabled) continue;
                s.Advance(dt);
                if (m_Destroyed || !gameObject.activeInHierarchy || !m_EnabledFlag) break;
            }
        }

        // Unity passes the parameter the receiving method asks for.
        internal static void SendEvent(GameObject go, AnimationEvent e)
        {
            bool any = false;
            foreach (var c in go.m_Components.ToList())
            {
                if (c.m_Destroyed || !(c is MonoBehaviour)) continue;
                var m = Engine.FindMethod(c.GetType(), e.functionName);
                if (m == null) continue;
                object arg = null;
                var ps = m.GetParameters();
                if (ps.Length == 1)
                {
                    Type t = ps[0].ParameterType;
                    if (t == typeof(string)) arg = e.stringParameter;
                    else if (t == typeof(float)) arg = e.floatParameter;
                    else if (t == typeof(int)) arg = e.intParameter;
                    else if (t.IsEnum) arg = Enum.ToObject(t, e.intParameter);
                    else if (t == typeof(AnimationEvent)) arg = e;
                    else if (typeof(Object).IsAssignableFrom(t)) arg = e.objectReferenceParameter;
                }
                any |= Engine.Message(c, e.functionName, arg);
            }
            if (!any) Debug.LogError("AnimationEvent '" + e.functionName + "' on object '" + go.name + "' has no receiver! Are you missing a component?");
        }
    }
}
