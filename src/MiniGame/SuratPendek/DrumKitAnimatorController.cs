/*
 * Hit sets the "Hit" trigger on the assigned Animator, whose controller must define a trigger with
 * that name.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.SuratPendek
{
    public class DrumKitAnimatorController : MonoBehaviour
    {
        [SerializeField]
        private Animator _drumAnimator;

        private const string _hitKey = "Hit";

        private void OnDestroy()
        {
            _drumAnimator = null;
        }

        public void Hit()
        {
            _drumAnimator.SetTrigger(_hitKey);
        }
    }
}
