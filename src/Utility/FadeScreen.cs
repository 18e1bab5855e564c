/*
 * Both fades go through Fade, which stops any running fade and starts a coroutine that lerps the
 * canvas group's alpha from its current value, so a fade started midway carries on from where the
 * last one stopped.
 */
using System.Collections;
using com.kleberswf.lib.core;
using UnityEngine;

namespace GARRETRA.Utility
{
    /// <summary>
    /// Full-screen fade between scenes and story steps. FadeIn covers the screen, FadeOut clears
    /// it; each returns how long the fade takes.
    /// </summary>
    public class FadeScreen : Singleton<FadeScreen>
    {
        [SerializeField] private CanvasGroup _canvasGroup;
        [SerializeField] private float _duration = 0.5f;

        public float FadeIn()
        {
            return Fade(1f);
        }

        public float FadeOut()
        {
            return Fade(0f);
        }

        private float Fade(float alpha)
        {
            if (_canvasGroup == null)
            {
                _canvasGroup = gameObject.AddComponent<CanvasGroup>();
            }

            StopAllCoroutines();
            StartCoroutine(FadeTo(alpha));
            // The full duration is returned even when the fade starts partway, e.g. 0.5 after a
            // half-finished fade.
            return _duration;
        }

        private IEnumerator FadeTo(float alpha)
        {
            float from = _canvasGroup.alpha;
            for (float time = 0; time < _duration; time += Time.deltaTime)
            {
                _canvasGroup.alpha = Mathf.Lerp(from, alpha, time / _duration);
                yield return null;
            }

            _canvasGroup.alpha = alpha;
            // Raycasts stay blocked while any cover remains, so only a fully cleared screen lets
            // taps through.
            _canvasGroup.blocksRaycasts = alpha > 0f;
        }
    }
}
