/*
 * Drives a Slider toward progress targets with a DOTween animation that only moves forward. Each
 * call clamps the target to 0 to 1, ignores targets that are not higher than the last one, and
 * replaces any running tween.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace GARRETRA.MiniGame.TataCaraShalat2
{
    public class ProgressBar : MonoBehaviour
    {
        #region Fields

        private Slider _slider;
        private Tweener _slidingTween;

        private float _lastTarget;
        /// <summary>
        /// Seconds needed to cross the whole bar; each tween's duration is this times the distance
        /// it covers.
        /// </summary>
        private float _totalAnimatingDuration = 10f;

        #endregion Fields

        #region MonoBehaviors

        private void Start()
        {
            _slider = GetComponent<Slider>();
            _slider.value = 0;
        }

        private void OnDestroy()
        {
            _slider = null;
            _slidingTween = null;
        }

        #endregion MonoBehaviors

        #region CoreFunctions

        public void UpdateProgress(float value)
        {
            var newTarget = Mathf.Clamp01(value);

            // Targets at or below the last one are ignored. Because _lastTarget starts at 0, a
            // first value of 0 does nothing.
            if (_lastTarget >= newTarget)
                return;

            _lastTarget = newTarget;

            if (_slidingTween != null)
            {
                // The running tween is cut off where it stands, and its reference is cleared by
                // calling OnSlideCompleted directly.
                _slidingTween.Kill();
                OnSlideCompleted();
            }

            // The duration is measured from the slider's current value. For example, going from
            // 0.2 to 0.4 takes 10 × 0.2 = 2 seconds.
            _slidingTween = _slider.DOValue(_lastTarget, _totalAnimatingDuration * (_lastTarget - _slider.value));
            _slidingTween.OnComplete(OnSlideCompleted);
        }

        #endregion CoreFunctions

        #region Listeners

        private void OnSlideCompleted()
        {
            _slidingTween = null;
        }

        #endregion Listeners
    }
}
