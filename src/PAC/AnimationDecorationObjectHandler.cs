/*
 * Decoration whose Animator, inherited as _animator, alternates between Idle and Attention on two
 * timers, and which fires a Play trigger with a sound when played.
 */
using UnityEngine;
using com.kleberswf.lib.core;
using Spine.Unity;

namespace GARRETRA.PAC
{
    public class AnimationDecorationObjectHandler : DecorationObjectHandler
    {
        [SerializeField]
        private AudioDetail _audio;
        [SerializeField]
        private float _idleDuration;
        [SerializeField]
        private float _getAttentionDuration;
        private float _currentDuration;

        /// <summary>
        /// One timer serves both states. In Idle it counts up to _idleDuration and then sets
        /// GetAttention; in Attention it counts to _getAttentionDuration and clears it, resetting
        /// to zero at each switch. In any other state the timer keeps its value, and with a zero
        /// duration the switch happens on the first frame in that state.
        /// </summary>
        private void Update()
        {
            AnimatorStateInfo state = _animator.GetCurrentAnimatorStateInfo(0);
            if (state.IsName("Idle"))
            {
                if (_currentDuration < _idleDuration)
                {
                    _currentDuration += Time.deltaTime;
                }

                if (_currentDuration >=_idleDuration)
                {
                    _currentDuration = 0;
                    _animator.SetBool("GetAttention", true);

                }

            }
            else if (_animator.GetCurrentAnimatorStateInfo(0).IsName("Attention"))
            {
                if (_currentDuration < _getAttentionDuration)
                {
                    _currentDuration += Time.deltaTime;
                }

                if (_currentDuration >= _getAttentionDuration)
                {
                    _currentDuration = 0;
                    _animator.SetBool("GetAttention", false);

                }
            }

        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _audio = null;
        }

        public override void Play()
        {
            base.Play();
            _animator.SetTrigger("Play");
            _animator.SetBool("GetAttention", false);
            // Resetting the timer and clearing GetAttention makes the next Idle period start a
            // full countdown.
            _currentDuration = 0;
            AudioManager.Instance.PlaySFX(_audio);
        }
    } 
}
