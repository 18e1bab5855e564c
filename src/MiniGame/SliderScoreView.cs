/*
 * A decorator that, after the normal score refresh, tweens a slider to SliderPercentage.
 * SliderPercentage therefore has to be set before UpdateView.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.MiniGame
{
    public class SliderScoreView : ScoreViewDecorator
    {
        [SerializeField]
        private Slider _slider;

        private float _sliderPercentage;

        public float SliderPercentage { get => _sliderPercentage; set => _sliderPercentage = value; }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _slider = null;
        }

        public override void UpdateView()
        {
            base.UpdateView();
            // The value is clamped to 0..1 before a half-second tween, so 1.3 goes to 1 and -0.2
            // goes to 0.
            _slider.DOValue(_sliderPercentage > 1 ? 1 : _sliderPercentage < 0 ? 0 : _sliderPercentage, 0.5f);
        }
    }
}
