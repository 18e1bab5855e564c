/*
 * A score progress slider with three star markers. InitView places the markers at the scoring
 * system's thresholds along the fill width; it must run before UpdateSlider works (otherwise an
 * error is logged) and before Update does anything. UpdateSlider only moves forward, tweening the
 * slider toward clamped targets. Update watches the slider value and lights the highest star it
 * has reached, moving one shared explosion effect.
 */
using DG.Tweening;
using GARRETRA.Utility;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.MiniGame
{
    public class UIStarTracker : MonoBehaviour
    {
        /* Fields */
        [SerializeField]
        private UIStarOnStarTracker _oneStar;

        [SerializeField]
        private UIStarOnStarTracker _twoStar;

        [SerializeField]
        private UIStarOnStarTracker _threeStar;

        [SerializeField]
        private Slider _slider;

        [SerializeField]
        private RectTransform _starOnExplode;

        [SerializeField]
        private RectTransform _fill;

        private Animator _oneStarAnim;
        private Animator _twoStarAnim;
        private Animator _threeStarAnim;
        private IEnumerator _updateSlideAnimation;
        private Tweener _slidingTween;
        private BaseScoringSystem _scoringSystem;
        private Queue<float> _targetQueue = new Queue<float>();
        private float _lastTarget;
        /// <summary>
        /// Seconds for a full 0 to 1 sweep. Tween time is proportional, so moving from 0.2 to 0.5
        /// takes 3 seconds.
        /// </summary>
        private float _totalAnimatingDuration = 10;

        /* Destructors */
        private void OnDestroy()
        {
            _oneStar = null;
            _twoStar = null;
            _threeStar = null;
            _slider = null;
            _starOnExplode = null;
            _fill = null;
            _oneStarAnim = null;
            _twoStarAnim = null;
            _threeStarAnim = null;
            _updateSlideAnimation = null;
            _slidingTween = null;
            _scoringSystem = null;
            _targetQueue = null;
        }

        public void InitView(BaseScoringSystem scoringSystem)
        {
            _scoringSystem = scoringSystem;
            _slider.value = 0;
            float size = _fill.rect.width;
            Debug.LogFormat("Silder width :  {0}", size);

            //First Star
            Vector2 pos = _oneStar.Rect.anchoredPosition;
            var offset = (_oneStar.Rect.rect.width / 2);
            // Markers are centred on their threshold. For example, fill width 400, threshold 0.5
            // and marker width 40 give x = 180. All three reuse the first star's half width and y.
            pos.x = (size * _scoringSystem.ScoreToStartConverter.OneStarThresholder) - offset;
            _oneStar.Rect.anchoredPosition = pos;

            //Second Star
            pos.x = (size * _scoringSystem.ScoreToStartConverter.TwoStarThresholder) - offset;
            _twoStar.Rect.anchoredPosition = pos;

            //Third Star
            pos.x = (size * _scoringSystem.ScoreToStartConverter.ThreeStarThresholder) - offset;
            _threeStar.Rect.anchoredPosition = pos;

            _oneStarAnim = _oneStar.GetComponent<Animator>();
            _twoStarAnim = _twoStar.GetComponent<Animator>();
            _threeStarAnim = _threeStar.GetComponent<Animator>();

            _starOnExplode.gameObject.SetActive(false);
        }

        private void Update()
        {
            if (_scoringSystem == null)
            {
                return;
            }
            CheckStarOn();
        }

        /* Public Functions */
        public void UpdateSlider(float value)
        {
            if (_scoringSystem == null)
            {
                Debug.LogError("Failed Update Slider, Scoring System Has Not Defined, Call InitView");
                return;
            }
            float result = Mathf.Clamp01(value);

            // Targets at or below the last one are ignored. For example, after 0.6, a lower 0.4
            // from a score drop leaves the slider where it is.
            if (_lastTarget >= result)
            {
                return;
            }

            _lastTarget = result;

            if (_slidingTween != null)
            {
                // The running tween is killed; the new one starts from wherever the slider
                // currently sits.
                _slidingTween.Kill();
                OnSlideCompleted();
            }

            // Duration scales with the remaining distance, keeping the sweep speed constant.
            _slidingTween = _slider.DOValue(_lastTarget, _totalAnimatingDuration * (_lastTarget - _slider.value)).OnComplete(OnSlideCompleted);
        }

        private void OnSlideCompleted()
        {
            _slidingTween = null;
        }
        
        private void CheckStarOn()
        {
            // The else-if chain lights only the highest threshold reached in a given frame. A
            // lower star only lights in a frame where the slider sits between its threshold and
            // the next.
            if (_slider.value >= _scoringSystem.ScoreToStartConverter.ThreeStarThresholder)
            {
                _threeStar.SetOn(_starOnExplode);
            }
            else if (_slider.value >= _scoringSystem.ScoreToStartConverter.TwoStarThresholder)
            {
                _twoStar.SetOn(_starOnExplode);
            }
            else if (_slider.value >= _scoringSystem.ScoreToStartConverter.OneStarThresholder)
            {
                _oneStar.SetOn(_starOnExplode);
            }
        }
    }
}
