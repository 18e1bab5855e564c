// Stand-in for the Spine runtime's SkeletonAnimation component (Spine.Unity), written from its callers in src: not that runtime.
using UnityEngine;

namespace Spine.Unity
{
    /// <summary>A skeleton in the world; its animation state runs on the frame clock.</summary>
    public class SkeletonAnimation : MonoBehaviour
    {
        private Spine.AnimationState _state;
        public Spine.AnimationState state { get { return _state ?? (_state = new Spine.AnimationState()); } }
    }
}
