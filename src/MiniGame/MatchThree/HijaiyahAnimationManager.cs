/*
 * Plays a one-shot reveal of a hijaiyah sprite with a glare behind it, then hides both.
 * ShowAnimation cancels any reveal that is running and starts a new one. Callers can wait on
 * WaitAnimationDone, which yields until the current reveal has finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;

namespace GARRETRA.MiniGame.MatchThree
{
    public class HijaiyahAnimationManager : MonoBehaviour
    {
        [SerializeField] private GameObject _hijaiyahGameObject;
        [SerializeField] private GameObject _glare;

        [SerializeField, Header("Debug Purpose Only :P")] private UnityEngine.UI.Image _hijaiyahImage;

        [SerializeField] private Animator _hijaiyahAnimator;
        private bool _isAnimationDone;
        private IEnumerator _currentAnimation;

        private void Awake()
        {
            // The serialized image and animator are replaced here by the components found on
            // _hijaiyahGameObject.
            _hijaiyahImage = _hijaiyahGameObject.GetComponent<UnityEngine.UI.Image>();
            _hijaiyahAnimator = _hijaiyahGameObject.GetComponent<Animator>();

            _hijaiyahGameObject.SetActive(false);
            _glare.SetActive(false);
        }

        private void OnDestroy()
        {
            _hijaiyahGameObject = null;
            _glare = null;
            _hijaiyahImage = null;
            _hijaiyahAnimator = null;
            _currentAnimation = null;
        }

        public void ShowAnimation(Sprite hijaiyahSprite)
        {
            if (hijaiyahSprite == null) return;

            if (_currentAnimation != null)
            {
                // A reveal that is still running is stopped and its object is hidden. Turning the
                // object back on in PlayShowAnimation then makes its animator start from the
                // beginning.
                StopCoroutine(_currentAnimation);
                _hijaiyahGameObject.SetActive(false);
            }

            _currentAnimation = PlayShowAnimation(hijaiyahSprite);
            _glare.SetActive(true);
            StartCoroutine(_currentAnimation);
        }

        private IEnumerator PlayShowAnimation(Sprite hijaiyahSprite)
        {
            _hijaiyahImage.sprite = hijaiyahSprite;
            // The flag is cleared in the coroutine's first step. If a reveal is stopped partway,
            // the flag stays false until a later reveal finishes.
            _isAnimationDone = false;
            _hijaiyahGameObject.SetActive(true);

            while (!_hijaiyahAnimator.GetCurrentAnimatorStateInfo(0).IsName("Outro")) yield return null;
            while (_hijaiyahAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f) yield return null;

            // This line runs only after two conditions: the animator on layer 0 has reached the
            // "Outro" state, and that state's normalized time has reached 1, meaning one full play
            // of it.
            _isAnimationDone = true;
            _hijaiyahGameObject.SetActive(false);
            _glare.SetActive(false);
        }

        /// <summary>
        /// This can be yielded from another coroutine to block until _isAnimationDone becomes true.
        /// </summary>
        public IEnumerator WaitAnimationDone()
        {
            while (!_isAnimationDone) yield return null;
        }
    }
}
