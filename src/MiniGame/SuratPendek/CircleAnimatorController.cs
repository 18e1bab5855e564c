/*
 * Exposes Hit and Miss, each setting the trigger of that name on the assigned Animator, whose
 * controller must define both triggers.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.SuratPendek
{
    public class CircleAnimatorController : MonoBehaviour
    {
        [SerializeField]
        private Animator _circleAnimator;

        private const string _hitKey = "Hit";
        private const string _missKey = "Miss";

        private void OnDestroy()
        {
            _circleAnimator = null;
        }

        public void Hit()
        {
            _circleAnimator.SetTrigger(_hitKey);
        }

        public void Miss()
        {
            _circleAnimator.SetTrigger(_missKey);
        }
    }
}
