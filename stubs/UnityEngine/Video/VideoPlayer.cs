// Stand-in for Unity's VideoPlayer and VideoClip (UnityEngine.Video): there are no frames, so a played
// video reaches its end on the next frame (loopPointReached).
using System;
using System.Collections.Generic;

namespace UnityEngine.Video
{
    public class VideoClip : Object { }

    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        static readonly List<VideoPlayer> all = new List<VideoPlayer>();

        public event EventHandler loopPointReached;

        public VideoClip clip { get; set; }
        public bool isLooping { get; set; }

        [NonSerialized] float since;   // Time.unscaledTime of the last Play

        static VideoPlayer()
        {
            EngineLoop.FrameUpdate += Tick;
            EngineLoop.Resetting += all.Clear;
        }

        // As with Unity's playOnAwake (on by default), a video plays when it is turned on; turned off, it stops.
        internal override void OnEngineEnable() { Play(); }
        internal override void OnEngineDisable() { all.Remove(this); }

        public void Play()
        {
            since = Time.unscaledTime;
            if (!all.Contains(this)) all.Add(this);
        }

        static void Tick()
        {
            float now = Time.unscaledTime;
            foreach (VideoPlayer v in all.ToArray())
            {
                if (v == null || !v.isActiveAndEnabled) { all.Remove(v); continue; }
                if (now <= v.since) continue;   // started during this frame: it ends on the next
                all.Remove(v);
                v.loopPointReached?.Invoke(v);
            }
        }
    }
}
