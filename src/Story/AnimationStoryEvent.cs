using System.Collections;
using UnityEngine;

namespace GARRETRA.Story
{
    /// <summary>
    /// Fires an Animator trigger and waits until the state on layer 0 has played once.
    /// </summary>
    public class AnimationStoryEvent : BaseStoryEvent
    {
        [SerializeField, Header("Child Event")] private Animator _animator = null;
        [SerializeField] private string _triggerKey = "TRIGGER_KEY_HERE";

        public override IEnumerator ExecuteEvent()
        {
            int startStateHash = _animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
            _animator.SetTrigger(_triggerKey);

            // Waits until the trigger has switched state before normalizedTime is read;
            // otherwise the old state's time would be checked.
            yield return null;
            while(_animator.IsInTransition(0) || _animator.GetCurrentAnimatorStateInfo(0).fullPathHash == startStateHash)
            {
                yield return null;
            }

            while(_animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
            {
                yield return null;
            }
        }
    }
}
