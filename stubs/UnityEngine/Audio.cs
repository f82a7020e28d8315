// Stand-in for Unity's audio (nothing is heard): clips with a length, sources that play them in time, and the listener's pause.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public class AudioClip : Object {
        [SerializeField] float m_Length;

        public AudioClip() { }
        public AudioClip(string name, float length) { this.name = name; m_Length = length; }
        /// A silent clip of that length in seconds.
        public static AudioClip Create(string name, float length) { return new AudioClip(name, length); }

        public float length { get { return m_Length; } }
    }

    public class AudioSource : Behaviour {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] float m_Pitch = 1f;
        [SerializeField] bool m_Loop;
        bool playing, paused;
        float position;
        static readonly List<AudioSource> sounding = new List<AudioSource>();

        /// Setting another clip stops the one playing.
        public AudioClip clip {
            get { return m_Clip; }
            set { if (!ReferenceEquals(value, m_Clip)) { Stop(); m_Clip = value; } }
        }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        /// True from Play until the clip ends or Stop; false while paused.
        public bool isPlaying { get { return playing && !paused; } }
        /// The playback position in seconds.
        public float time {
            get { return position; }
            set { position = m_Clip == null ? 0f : Math.Max(0f, Math.Min(value, m_Clip.length)); }
        }

        public override bool enabled {
            get { return base.enabled; }
            set { base.enabled = value; if (!value) Stop(); }
        }

        /// Plays the clip from its start; nothing without a clip or on an inactive or disabled source.
        public void Play() {
            if (m_Clip == null || !isActiveAndEnabled) return;
            position = 0;
            paused = false;
            if (!playing) { playing = true; sounding.Add(this); }
        }
        public void Stop() {
            position = 0;
            paused = false;
            if (playing) { playing = false; sounding.Remove(this); }
        }
        public void Pause() { if (playing) paused = true; }

        /// Moves playing sources on by dt * pitch (unscaled time; nothing while AudioListener.pause). A clip that
        /// ends stops, or starts again when looping. A source that left the scene stops.
        internal static void UpdateAll(float unscaledDt) {
            foreach (var s in sounding.ToArray()) {
                if (!s.isActiveAndEnabled || s.m_Clip == null) { s.Stop(); continue; }
                if (s.paused || AudioListener.pause || unscaledDt <= 0 || s.m_Pitch <= 0) continue;
                s.position += unscaledDt * s.m_Pitch;
                float length = s.m_Clip.length;
                if (s.position < length - 1e-5f) continue;   // (summed frame times fall a hair short)
                if (!s.m_Loop) s.Stop();
                else s.position = length > 0 ? s.position % length : 0f;
            }
        }
    }

    public class AudioListener : Behaviour {
        /// Pauses every source (they keep their place and stay isPlaying).
        public static bool pause { get; set; }
    }
}
