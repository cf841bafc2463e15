// Stand-in for Spine's Unity runtime (namespace Spine.Unity): SkeletonDataAsset, SkeletonAnimation and
// SkeletonGraphic, plain. The skeleton and animation state are built from the data asset when first
// read (an empty skeleton when there is no asset); each frame (EngineLoop.FrameUpdate) the tracks of
// active, enabled components advance by Time.deltaTime, or Time.unscaledDeltaTime with unscaledTime.
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
        AnimationStateData stateData;
        public AnimationStateData GetAnimationStateData() => stateData ?? (stateData = new AnimationStateData(new SkeletonData()));
    }

    // The skeleton and state of one component, rebuilt when its data asset changes.
    internal sealed class SpineInstance
    {
        object builtFrom;
        public Skeleton skeleton;
        public AnimationState state;

        public void Ensure(MonoBehaviour owner, SkeletonDataAsset asset)
        {
            object key = asset ?? (object)this;
            if (state != null && ReferenceEquals(builtFrom, key)) return;
            var data = asset != null ? asset.GetAnimationStateData() : new AnimationStateData(new SkeletonData());
            skeleton = new Skeleton(data.SkeletonData);
            state = new AnimationState(data);
            if (builtFrom == null && !ticked.Contains(owner)) Hook(owner);
            builtFrom = key;
        }

        static readonly List<MonoBehaviour> ticked = new List<MonoBehaviour>();
        static bool hooked;

        static void Hook(MonoBehaviour owner)
        {
            ticked.Add(owner);
            if (hooked) return;
            hooked = true;
            EngineLoop.FrameUpdate += Tick;
            EngineLoop.Resetting += () => ticked.Clear();
        }

        static void Tick()
        {
            for (int i = ticked.Count - 1; i >= 0; i--)
            {
                var c = ticked[i];
                if (c == null) { ticked.RemoveAt(i); continue; }
                if (!c.isActiveAndEnabled) continue;
                if (c is SkeletonAnimation sa) sa.instance.state.Update(Time.deltaTime);
                else if (c is SkeletonGraphic sg) sg.instance.state.Update(sg.unscaledTime ? Time.unscaledDeltaTime : Time.deltaTime);
            }
        }
    }

    public class SkeletonAnimation : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        [System.NonSerialized] SpineInstance body;   // not copied by Instantiate: a clone builds its own
        internal SpineInstance instance => body ?? (body = new SpineInstance());

        public Skeleton skeleton { get { instance.Ensure(this, skeletonDataAsset); return instance.skeleton; } }
        public AnimationState state { get { instance.Ensure(this, skeletonDataAsset); return instance.state; } }
        public AnimationState AnimationState => state;
        public string AnimationName => state.GetCurrent(0)?.Animation.Name;

        public static SkeletonAnimation NewSkeletonAnimationGameObject(SkeletonDataAsset skeletonDataAsset)
        {
            var go = new GameObject("New Spine GameObject");
            go.AddComponent<MeshFilter>();
            go.AddComponent<MeshRenderer>();
            var sa = go.AddComponent<SkeletonAnimation>();
            sa.skeletonDataAsset = skeletonDataAsset;
            return sa;
        }
    }

    public class SkeletonGraphic : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public bool unscaledTime;
        [System.NonSerialized] SpineInstance body;   // not copied by Instantiate: a clone builds its own
        internal SpineInstance instance => body ?? (body = new SpineInstance());

        public Skeleton Skeleton { get { instance.Ensure(this, skeletonDataAsset); return instance.skeleton; } }
        public AnimationState AnimationState { get { instance.Ensure(this, skeletonDataAsset); return instance.state; } }

        public static SkeletonGraphic NewSkeletonGraphicGameObject(SkeletonDataAsset skeletonDataAsset, Transform parent)
        {
            var go = new GameObject("New Spine GameObject", typeof(RectTransform));
            go.transform.SetParent(parent, false);
            var sg = go.AddComponent<SkeletonGraphic>();
            sg.skeletonDataAsset = skeletonDataAsset;
            return sg;
        }
    }
}
