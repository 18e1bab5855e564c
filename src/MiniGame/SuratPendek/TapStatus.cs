/*
 * Shows a judgement sprite for a hit result and fades it out. ShowTapStatus picks one of four
 * sprites, makes the image fully opaque and starts the fade. HideTapStatus just sets the alpha to
 * zero.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace GARRETRA.MiniGame.SuratPendek
{
    public class TapStatus : MonoBehaviour
    {
        [SerializeField]
        private Image       _tapStatusImage;
        [SerializeField]
        private Sprite      _perfect;
        [SerializeField]
        private Sprite      _great;
        [SerializeField]
        private Sprite      _bad;
        [SerializeField]
        private Sprite      _miss;
        [SerializeField]
        private float       _fadeSpeed;

        void OnDestroy()
        {
            _tapStatusImage = null;
            _perfect        = null;
            _great          = null;
            _bad            = null;
            _miss           = null;
        }

        public void HideTapStatus()
        {
            _tapStatusImage.color = new Color(1f, 1f, 1f, 0f);
        }

        public void ShowTapStatus(TouchManager.Status status)
        {
            // Stopping the coroutines first cancels any fade still running. Otherwise an older
            // fade would keep pulling the new sprite toward transparent.
            StopAllCoroutines();
            _tapStatusImage.color = new Color(1f, 1f, 1f, 1f);
            if (status == TouchManager.Status.Perfect)
            {
                _tapStatusImage.sprite = _perfect;
            }
            else if (status == TouchManager.Status.Great)
            {
                _tapStatusImage.sprite = _great;
            }
            else if (status == TouchManager.Status.Bad)
            {
                _tapStatusImage.sprite = _bad;
            }
            else
            {
                // Any status that is not Perfect, Great or Bad shows the miss sprite.
                _tapStatusImage.sprite = _miss;
            }
            StartCoroutine(FadeOut());
        }

        IEnumerator FadeOut()
        {
            var duration = 0f;
            while(duration < 1f)
            {
                // Each frame the colour moves from its current value toward transparent by a
                // factor that rises from 0 to 1. The fade therefore speeds up as it goes, and the
                // loop ends after about 1 / _fadeSpeed seconds. Example: a speed of 2 gives half a
                // second.
                _tapStatusImage.color = Color.Lerp(_tapStatusImage.color, new Color(_tapStatusImage.color.r, _tapStatusImage.color.g, _tapStatusImage.color.b, 0f), duration);
                yield return null;
                duration += Time.deltaTime * _fadeSpeed;
            }
        }

    }
}
