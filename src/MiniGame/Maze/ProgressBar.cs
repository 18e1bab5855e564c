/*
 * Animates a UI Slider toward a progress value that only ever rises. UpdateProgress clamps the
 * input to 0 to 1 and ignores anything not above the last target. It then stops any running tween
 * and starts a DOTween slide from the slider's current value.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.MiniGame.Maze
{
    public class ProgressBar : MonoBehaviour
    {
        private Slider _slider;
        private Tweener _slidingTween;
        private float _lastTarget;
        /// <summary>
        /// Seconds a full slide from 0 to 1 would take.
        /// </summary>
        private float _totalAnimatingDuration = 10f;

        // Start is called before the first frame update
        void Start()
        {
            _slider = GetComponent<Slider>();
            _slider.value = 0;
        }

        void OnDestroy()
        {
            _slider = null;
            _slidingTween = null;
        }

        public void UpdateProgress(float value)
        {
            float target = Mathf.Clamp01(value);

            // only continue if value is greater than current progress
            if (_lastTarget >= target)
                return;

            _lastTarget = target;

            if (_slidingTween != null)
            {
                // Killed without completing, so the slider stays where the old tween left it and
                // the new tween starts from there.
                _slidingTween.Kill(false);
                OnSlideCompleted();
            }

            // Duration is 10 s per full bar times the distance left: going from 0.2 to 0.5 takes 3
            // s.
            _slidingTween = _slider.DOValue(_lastTarget, _totalAnimatingDuration * (_lastTarget - _slider.value)).OnComplete(OnSlideCompleted);
        }

        private void OnSlideCompleted()
        {
            _slidingTween = null;
        }
    }
}
