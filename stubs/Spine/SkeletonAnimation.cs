// Stand-in for the Spine runtime's SkeletonAnimation and Skeleton (Spine, Spine.Unity), written from its callers in src: not that runtime.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class Bone
    {
        public string Name { get; }
        public float WorldX, WorldY;
        public Bone(string name, float worldX, float worldY) { Name = name; WorldX = worldX; WorldY = worldY; }
    }

    public class Skin
    {
        public string Name { get; internal set; }
    }

    /// <summary>The posed skeleton: its bones (as the host part gave them) and the skin worn.</summary>
    public class Skeleton
    {
        public readonly List<Bone> Bones = new List<Bone>();

        public Skin Skin { get; private set; }

        public bool FlipX { get; set; }

        public Bone FindBone(string boneName) { return Bones.Find(b => b.Name == boneName); }

        public void SetSkin(string skinName) { Skin = new Skin { Name = skinName }; }

        public void SetToSetupPose() { }
    }
}

namespace Spine.Unity
{
    /// <summary>A skeleton in the world, animated by its AnimationState at its own time scale.</summary>
    public class SkeletonAnimation : MonoBehaviour
    {
        private Spine.AnimationState _state;
        private Spine.Skeleton _skeleton;

        public Spine.AnimationState state { get { return _state ?? (_state = new Spine.AnimationState()); } }
        public Spine.Skeleton Skeleton { get { return _skeleton ?? (_skeleton = new Spine.Skeleton()); } }

        public float timeScale { get { return state.TimeScale; } set { state.TimeScale = value; } }
    }

    /// <summary>A transform that follows (or drives) a bone; nothing of it is called.</summary>
    public class SkeletonUtilityBone : MonoBehaviour { }
}
