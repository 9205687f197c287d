// Stand-in for the Unity engine (AudioClip, AudioSource, AudioListener): written for this project's build, not Unity's code.
// Nothing is drawn or heard; state is kept as set. A source counts as playing for its clip's length divided by the pitch,
// timed like Unity's audio: in real time (not slowed by Time.timeScale), held while AudioListener.pause is set.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public int samples { get; private set; }
        public int channels { get; private set; } = 1;
        public int frequency { get; private set; } = 44100;
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = Math.Max(0, lengthSamples), channels = Math.Max(1, channels), frequency = frequency };
        }

        // The clip a download gives: its length from the header when the bytes are a WAV file, else 0.
        internal static AudioClip FromBytes(string name, byte[] bytes)
        {
            var clip = new AudioClip { name = name ?? "", samples = 0 };
            if (bytes == null || bytes.Length < 12 || Encoding.ASCII.GetString(bytes, 0, 4) != "RIFF" || Encoding.ASCII.GetString(bytes, 8, 4) != "WAVE") return clip;
            int pos = 12, bits = 16;
            while (pos + 8 <= bytes.Length)
            {
                string id = Encoding.ASCII.GetString(bytes, pos, 4);
                int size = BitConverter.ToInt32(bytes, pos + 4);
                if (size < 0) break;
                if (id == "fmt " && pos + 24 <= bytes.Length)
                {
                    clip.channels = Math.Max(1, (int)BitConverter.ToUInt16(bytes, pos + 10));
                    clip.frequency = BitConverter.ToInt32(bytes, pos + 12);
                    bits = Math.Max(8, (int)BitConverter.ToUInt16(bytes, pos + 22));
                }
                else if (id == "data")
                {
                    long dataSize = Math.Min((long)size, bytes.Length - (pos + 8L));
                    clip.samples = (int)(dataSize / (clip.channels * (bits / 8)));
                    break;
                }
                pos += 8 + size + (size & 1);
            }
            return clip;
        }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public sealed class AudioSource : Behaviour
    {
        // Stand-in only: "object: clip" for every sound started (Play, PlayOneShot, play on awake), cleared when the host resets.
        public static readonly List<string> Played = new List<string>();
        static AudioSource() { Host.Resetting += () => Played.Clear(); }

        AudioClip m_Clip;
        float m_Volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool playOnAwake = true;
        public int priority = 128;

        enum State { Stopped, Playing, Paused }
        [NonSerialized] State m_State;
        [NonSerialized] float m_Time, m_Delay;
        [NonSerialized] bool m_Touched;
        [NonSerialized] int m_LastFrame = int.MinValue;
        [NonSerialized] List<float> m_OneShots = new List<float>();

        public AudioClip clip
        {
            get { return m_Clip; }
            set { if (value != m_Clip && m_State != State.Stopped) Halt(); m_Clip = value; }
        }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public float time
        {
            get { return m_Time; }
            set { m_Time = m_Clip == null ? 0f : Mathf.Clamp(value, 0f, m_Clip.length); }
        }
        public bool isPlaying { get { return m_State == State.Playing || m_OneShots.Count > 0; } }

        public void Play() { Play(0UL); }
        // delay: in samples at 44.1 kHz, as Unity 4 counts it.
        public void Play(ulong delay)
        {
            m_Touched = true;
            if (m_Clip == null) return;
            if (m_State == State.Paused && delay == 0) { m_State = State.Playing; return; }
            if (m_State == State.Playing) m_Time = 0f;
            m_State = State.Playing;
            m_Delay = delay / 44100f;
            Played.Add(gameObject.name + ": " + m_Clip.name);
        }
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            m_Touched = true;
            if (clip == null) return;
            float p = Math.Abs(pitch);
            m_OneShots.Add(p > 0f ? clip.length / p : float.PositiveInfinity);
            Played.Add(gameObject.name + ": " + clip.name);
        }
        public void Stop() { m_Touched = true; Halt(); m_OneShots.Clear(); }
        public void Pause() { m_Touched = true; if (m_State == State.Playing) m_State = State.Paused; }
        void Halt() { m_State = State.Stopped; m_Time = 0f; m_Delay = 0f; }

        internal override void EngineUpdate(float dt)
        {
            int frame = Time.frameCount;
            if (m_LastFrame != frame - 1 && m_LastFrame != frame && !m_Touched)
            {
                // Not updated last frame: the source has just become active (a disabled source is silent and rewound).
                if (m_LastFrame != int.MinValue) { Halt(); m_OneShots.Clear(); }
                if (playOnAwake && m_Clip != null) Play();
            }
            m_LastFrame = frame;
            m_Touched = false;
            if (AudioListener.pause) return;
            float real = Time.unscaledDeltaTime;
            for (int i = m_OneShots.Count - 1; i >= 0; i--) if ((m_OneShots[i] -= real) <= 0f) m_OneShots.RemoveAt(i);
            if (m_State != State.Playing) return;
            if (m_Clip == null) { Halt(); return; }
            if (m_Delay > 0f) { m_Delay -= real; if (m_Delay > 0f) return; real = -m_Delay; m_Delay = 0f; }
            m_Time += real * Math.Abs(pitch);
            float L = m_Clip.length;
            if (m_Time >= L)
            {
                if (loop && L > 0f) m_Time %= L;
                else Halt();
            }
        }
    }
}
