// Stand-in for spine-unity: SkeletonAnimation, SkeletonGraphic, SkeletonDataAsset and WaitForSpineAnimationComplete.
using System.Text.Json;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonDataAsset
    {
        public SkeletonData data;

        /// <summary>
        /// overrideExisting is ignored, and the existing data or a new empty one is returned; in
        /// spine-unity true reloads the data from the asset.
        /// </summary>
        public SkeletonData GetSkeletonData(bool overrideExisting) { return data ?? (data = new SkeletonData()); }
    }

    public class SkeletonAnimation : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset = new SkeletonDataAsset();
        public AnimationState state;
        public Skeleton skeleton = new Skeleton();
        public bool loop;
        string animationName;

        public SkeletonAnimation() { state = new AnimationState(skeletonDataAsset.GetSkeletonData(false)); }

        /// <summary>Setting a new name starts it on track 0 with the current loop flag.</summary>
        public string AnimationName
        {
            get { return animationName; }
            set
            {
                TrackEntry current = state.GetCurrent(0);
                if (value == animationName && current != null && current.loop == loop) return;
                animationName = value;
                state.SetAnimation(0, value, loop);
            }
        }

        internal override void OnCloned()
        {
            state = new AnimationState(skeletonDataAsset.GetSkeletonData(false));
            skeleton = new Skeleton();
            animationName = null;
        }

        void Update() { state.Update(Time.deltaTime); }

        /// <summary>A fighter prefab placeholder: JSON of the animations, with their durations and events.</summary>
        internal static GameObject LoadPrefab(string path, string json)
        {
            GameObject go = new GameObject(path, false);
            SkeletonAnimation anim = go.AddComponent<SkeletonAnimation>();
            anim.skeletonDataAsset.data = JsonSerializer.Deserialize<SkeletonData>(json, new JsonSerializerOptions { IncludeFields = true });
            anim.state = new AnimationState(anim.skeletonDataAsset.data);
            go.AddComponent<MeshRenderer>();
            return go;
        }
    }

    public class SkeletonGraphic : MonoBehaviour
    {
        public AnimationState AnimationState { get; private set; } = new AnimationState(null);
        public Skeleton Skeleton { get; private set; } = new Skeleton();

        void Update() { AnimationState.Update(Time.deltaTime); }
    }

    public class WaitForSpineAnimationComplete : CustomYieldInstruction
    {
        readonly TrackEntry entry;

        public WaitForSpineAnimationComplete(TrackEntry trackEntry) { entry = trackEntry; }

        public override bool keepWaiting { get { return !entry.IsComplete; } }
    }
}
