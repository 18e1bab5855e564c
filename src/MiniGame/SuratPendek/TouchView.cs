/*
 * Flashes this object's sprite with a right or wrong colour and then restores the colour it had
 * when Awake ran.
 */
using UnityEngine;
using System.Collections;

namespace GARRETRA.MiniGame.SuratPendek
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class TouchView : MonoBehaviour
    {

        [SerializeField]
        private Color           _rightColor;
        [SerializeField]
        private Color           _wrongColor;
        [SerializeField]
        private float           _changeColorSpeed;

        private Color           _defaultColor;
        private SpriteRenderer  _mySprite;

        void Awake()
        {
            _mySprite       = GetComponent<SpriteRenderer>();
            _defaultColor   = _mySprite.color;
        }

        void OnDestroy()
        {
            _mySprite = null;
        }

        public void UpdateView(bool isRight)
        {
            // Stopping the running coroutine lets a new flash replace one that has not finished,
            // so the restore always follows the latest flash.
            StopAllCoroutines();
            StartCoroutine(DoUpdateView(isRight ? _rightColor : _wrongColor));
        }

        IEnumerator DoUpdateView(Color color)
        {
            _mySprite.color = color;
            float duration = 0f;
            // The flash lasts about 0.2 / _changeColorSpeed seconds. Example: a speed of 1 gives
            // 0.2 s and a speed of 2 gives 0.1 s.
            while (duration < .2f)
            {
                yield return null;
                duration += Time.deltaTime * _changeColorSpeed;
            }
            _mySprite.color = _defaultColor;
        }
    }
}
