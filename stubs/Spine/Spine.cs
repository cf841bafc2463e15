// Stand-in for the Spine runtime (namespace Spine): skeleton data, skins and the animation state, plain.
// Nothing is posed or drawn; tracks keep the animation set on them and their time advances so that
// TrackEntry.IsComplete turns true after the animation's Duration.
using System.Collections.Generic;

namespace Spine
{
    public class Animation
    {
        public string Name { get; }
        public float Duration { get; set; }
        // stand-in API: an animation known only by its name and length (seconds).
        public Animation(string name, float duration)
        {
            Name = name;
            Duration = duration;
        }
    }

    public class SkeletonData
    {
        public List<Animation> Animations { get; } = new List<Animation>();

        internal Animation Find(string name)
        {
            foreach (var a in Animations)
                if (a.Name == name) return a;
            return null;
        }
    }

    public class AnimationStateData
    {
        public SkeletonData SkeletonData { get; }
        public AnimationStateData(SkeletonData skeletonData) { SkeletonData = skeletonData; }
    }

    public class Skin
    {
        public string Name { get; }
        public Skin(string name) { Name = name; }
    }

    public class Skeleton
    {
        public SkeletonData Data { get; }
        public Skin Skin { get; private set; }
        public Skeleton(SkeletonData data) { Data = data; }
        public void SetSkin(string skinName) { Skin = skinName == null ? null : new Skin(skinName); }
        public void SetSlotsToSetupPose() { }
    }

    public class TrackEntry
    {
        public Animation Animation { get; internal set; }
        public bool Loop { get; set; }
        public float TrackTime { get; set; }
        public float TimeScale { get; set; } = 1f;
        public float AnimationEnd { get; set; }
        public bool IsComplete => TrackTime >= AnimationEnd;
    }

    public class AnimationState
    {
        readonly AnimationStateData data;
        readonly List<TrackEntry> tracks = new List<TrackEntry>();

        public AnimationState(AnimationStateData data) { this.data = data; }

        // An animation the data does not list is taken as one second long (no art to read it from).
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var anim = data.SkeletonData.Find(animationName) ?? new Animation(animationName, 1f);
            var entry = new TrackEntry { Animation = anim, Loop = loop, AnimationEnd = anim.Duration };
            while (tracks.Count <= trackIndex) tracks.Add(null);
            tracks[trackIndex] = entry;
            return entry;
        }

        public TrackEntry GetCurrent(int trackIndex) => trackIndex < tracks.Count ? tracks[trackIndex] : null;

        internal void Update(float delta)
        {
            foreach (var t in tracks)
                if (t != null) t.TrackTime += delta * t.TimeScale;
        }
    }
}
