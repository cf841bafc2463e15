// Stand-in for Unity's VideoPlayer and VideoClip (UnityEngine.Video): there are no frames, so a played
// video reaches its end on the next frame (loopPointReached); a looping one then keeps playing.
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
        public event EventHandler prepareCompleted;

        public VideoClip clip { get; set; }
        public string url { get; set; }
        public bool isLooping { get; set; }
        public bool playOnAwake { get; set; } = true;
        [field: NonSerialized] public bool isPlaying { get; private set; }
        [field: NonSerialized] public bool isPrepared { get; private set; }
        public double time { get; set; }
        public long frame { get; set; }

        [NonSerialized] bool ending, preparing;
        [NonSerialized] float since;   // Time.unscaledTime of the last Play or Prepare

        static VideoPlayer()
        {
            EngineLoop.FrameUpdate += Tick;
            EngineLoop.Resetting += all.Clear;
        }

        // Unity plays a playOnAwake video when it is turned on, and stops any video turned off.
        internal override void OnEngineEnable() { if (playOnAwake) Play(); }
        internal override void OnEngineDisable() { Stop(); }

        public void Play()
        {
            isPlaying = isPrepared = ending = true;
            since = Time.unscaledTime;
            preparing = false;
            if (!all.Contains(this)) all.Add(this);
        }

        public void Pause() { isPlaying = ending = false; }

        public void Stop() { isPlaying = isPrepared = ending = preparing = false; time = 0; frame = 0; }

        public void Prepare()
        {
            if (isPrepared) return;
            preparing = true;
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
                if (v.preparing)
                {
                    v.preparing = false;
                    v.isPrepared = true;
                    v.prepareCompleted?.Invoke(v);
                }
                if (v.ending)
                {
                    v.ending = false;
                    if (!v.isLooping) { v.isPlaying = false; v.time = 0; v.frame = 0; }
                    v.loopPointReached?.Invoke(v);
                }
                if (!v.ending && !v.preparing) all.Remove(v);
            }
        }
    }
}
