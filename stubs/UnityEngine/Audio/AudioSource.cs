// Stand-in for Unity's AudioSource (UnityEngine): plays nothing, but is "playing" from Play until
// its clip's length has passed in real time (a looping clip plays until Stop); without a clip it
// stops on the next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        static readonly List<AudioSource> sounding = new List<AudioSource>();

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool isPlaying { get { return playing || oneShot; } }

        [NonSerialized] bool playing, oneShot;
        [NonSerialized] float start, oneShotStart, oneShotEnd;

        static AudioSource()
        {
            EngineLoop.FrameUpdate += Tick;
            EngineLoop.Resetting += sounding.Clear;
        }

        public void Play()
        {
            playing = true;
            start = Time.unscaledTime;
            Listen();
        }

        public void Stop() { playing = oneShot = false; }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip == null) return;
            float now = Time.unscaledTime;
            oneShotEnd = oneShot ? Mathf.Max(oneShotEnd, now + clip.length) : now + clip.length;
            oneShotStart = now;
            oneShot = true;
            Listen();
        }

        // Unity stops a source that is turned off.
        internal override void OnEngineDisable() { Stop(); }

        void Listen() { if (!sounding.Contains(this)) sounding.Add(this); }

        // Each frame after the one (or the gap between frames) in which a sound started, it ends once its length has passed.
        static void Tick()
        {
            float now = Time.unscaledTime;
            for (int i = sounding.Count - 1; i >= 0; i--)
            {
                AudioSource s = sounding[i];
                if (s == null || !s.isActiveAndEnabled) s.Stop();
                if (s.playing && now > s.start && (s.clip == null || (!s.loop && now - s.start >= s.clip.length))) s.playing = false;
                if (s.oneShot && now > s.oneShotStart && now >= s.oneShotEnd) s.oneShot = false;
                if (!s.isPlaying) sounding.RemoveAt(i);
            }
        }
    }
}
