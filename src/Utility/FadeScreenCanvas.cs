using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace GARRETRA
{
    /// <summary>
    /// A full-screen image on its own canvas whose alpha is faded to a target over a duration.
    /// A new Fade stops the one running; the callback, if any, is called when the fade ends.
    /// </summary>
    public class FadeScreenCanvas : MonoBehaviour
    {
        [SerializeField]
        private Image _fadeImage;

        private Coroutine _fading;
        public bool IsFading { get { return _fading != null; } }

        public void Fade(float targetAlpha, float duration, TweenCallback onComplete = null)
        {
            if (_fading != null)
            {
                StopCoroutine(_fading);
                _fading = null;
            }

            // A zero duration sets the alpha at once, so it also works while the canvas is hidden.
            if (duration <= 0f)
            {
                SetAlpha(targetAlpha);
                if (onComplete != null) onComplete();
                return;
            }

            _fading = StartCoroutine(DoFade(targetAlpha, duration, onComplete));
        }

        /// <summary>
        /// Fades with the given color (its alpha is ignored) and, when given, sprite.
        /// </summary>
        public void Fade(float targetAlpha, float duration, Color fadeColor, Sprite fadeSprite = null, TweenCallback onComplete = null)
        {
            fadeColor.a = _fadeImage.color.a;
            _fadeImage.color = fadeColor;
            if (fadeSprite != null)
            {
                _fadeImage.sprite = fadeSprite;
            }
            Fade(targetAlpha, duration, onComplete);
        }

        private IEnumerator DoFade(float targetAlpha, float duration, TweenCallback onComplete)
        {
            float from = _fadeImage.color.a;
            for (float time = 0f; time < duration; time += Time.deltaTime)
            {
                SetAlpha(Mathf.Lerp(from, targetAlpha, time / duration));
                yield return null;
            }
            SetAlpha(targetAlpha);
            _fading = null;
            if (onComplete != null) onComplete();
        }

        private void SetAlpha(float alpha)
        {
            Color color = _fadeImage.color;
            color.a = alpha;
            _fadeImage.color = color;
        }
    }
}
