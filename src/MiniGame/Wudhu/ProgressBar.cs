/*
 * Animates a Slider toward requested progress with a DOTween tween, ignoring any value not above
 * the last target, so the bar only moves forward.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace GARRETRA.MiniGame.Wudhu {
    public class ProgressBar : MonoBehaviour
    {
        private Slider _slider;
        private float _lastTarget;
        private float _totalAnimatingDuration = 10f;
        private Tweener _slidingTween;

        private void Start()
        {
            _slider = GetComponent<Slider>();
            _slider.value = 0;
        }

        public void UpdateProgess(float value)
        {
            float target = Mathf.Clamp01(value);
            // _lastTarget starts at 0, so a request of 0 or less is ignored.
            if (_lastTarget >= target)
                return;

            _lastTarget = target;
            if (_slidingTween != null)
            {
                // The running tween is killed without jumping to its end, so the new tween starts
                // from the slider's current partial value.
                _slidingTween.Kill(false);
                OnSlideCompleted();
            }

            // Duration is ten seconds per full bar: going from 0.2 to 0.6 takes 10 × 0.4 = 4
            // seconds.
            _slidingTween = _slider.DOValue(_lastTarget, _totalAnimatingDuration * (_lastTarget - _slider.value), false);
            _slidingTween.OnComplete(OnSlideCompleted);
        }

        private void OnSlideCompleted()
        {
            _slidingTween = null;
        }
    }

}
