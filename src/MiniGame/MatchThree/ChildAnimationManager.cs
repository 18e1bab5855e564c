/*
 * Shows and hides an overlay made of a Spine character, a glare and a background. Start hides all
 * three and records the character's tint. ShowAnimation turns them on and loops the named Spine
 * animation, and the animation state's Start event triggers a fade-in of the character's alpha.
 * CloseAnimation runs two coroutines at once: one fades the character out and deactivates it, the
 * other lets the glare Animator play its finishing state before deactivating the glare and
 * background. The Start-event handler is subscribed at most once and is unsubscribed in OnDestroy
 * only if it was added.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Spine;
using Spine.Unity;

namespace GARRETRA.MiniGame.MatchThree
{
    public class ChildAnimationManager : MonoBehaviour 
    {
        [SerializeField]
        private GameObject _glare;
        [SerializeField]
        private GameObject _background;
        [SerializeField]
        private GameObject _childSpine;
        [SerializeField]
        [Header("Debug Purpose Only :P")]
        private Animator _glareAnimator;
        [SerializeField]
        private SkeletonGraphic _childAnimation;
        /// <summary>
        /// Tint captured in Start; both fades reuse its RGB, and FadeIn ends on its alpha.
        /// </summary>
        private Color _defaultChildColor;
        [SerializeField]
        private string _childAnimationName = "WA";
        [SerializeField]
        private float _fadeDuration = 0.5f;
        /// <summary>
        /// Set once OnAnimationStart is subscribed, so repeated ShowAnimation calls don't add the
        /// handler again and OnDestroy only removes it when it was added.
        /// </summary>
        private bool initDelegate = false;

        private void Awake()
        {
            // Lookups happen in Awake so the components are ready before Start reads the skeleton
            // and the color.
            _childAnimation = _childSpine.GetComponent<SkeletonGraphic>();
            _glareAnimator = _glare.GetComponent<Animator>();
        }
        // Use this for initialization
        void Start()
        {
            if (_childAnimation != null)
            {
                // Mirrors the character horizontally.
                _childAnimation.Skeleton.FlipX = true;
            }
            _childSpine.SetActive(false);
            _glare.SetActive(false);
            _background.SetActive(false);
            _defaultChildColor = _childAnimation.color;
        }

        void OnDestroy()
        {
            if (initDelegate)
            {
                _childAnimation.AnimationState.Start -= OnAnimationStart;
            }
            
            _glare = null;
            _background = null;
            _childSpine = null;
            _glareAnimator = null;
            _childAnimation = null;
        }

        public void ShowAnimation()
        {
            _childSpine.SetActive(true);
            _background.SetActive(true);
            _glare.SetActive(true);
            if (!initDelegate)
            {
                _childAnimation.AnimationState.Start += OnAnimationStart;
                initDelegate = true;
            }
            // Track 0, looping; setting the entry raises the Start event, which begins the
            // fade-in.
            _childAnimation.AnimationState.SetAnimation(0, _childAnimationName, true);
        }

        private void OnAnimationStart(TrackEntry trackEntry)
        {
            StartCoroutine(FadeIn());
        }

        private IEnumerator FadeIn()
        {
            float timeCounter = 0f;
            Color initColor = new Color(_defaultChildColor.r, _defaultChildColor.g, _defaultChildColor.b, 0f);
            _childAnimation.color = initColor;
            while (timeCounter < _fadeDuration)
            {
                yield return null;
                timeCounter += Time.deltaTime;
                // Color.Lerp clamps its factor, so the last frame lands exactly on the default
                // tint. With a 0.5 duration and a 0.1 frame the factor is 0.2, a fifth of the way
                // up.
                _childAnimation.color = Color.Lerp(initColor, _defaultChildColor, timeCounter / _fadeDuration);
            }
        }

        private IEnumerator FadeOut()
        {
            float timeCounter = 0f;
            // Starts from full alpha whatever the default tint's alpha is.
            Color initColor = new Color(_defaultChildColor.r, _defaultChildColor.g, _defaultChildColor.b, 1f);
            Color targetColor = new Color(initColor.r, initColor.g, initColor.b, 0f);
            _childAnimation.color = initColor;
            while (timeCounter < _fadeDuration)
            {
                yield return null;
                timeCounter += Time.deltaTime;
                _childAnimation.color = Color.Lerp(initColor, targetColor, timeCounter / _fadeDuration);
            }
            _childSpine.SetActive(false);
        }
        private IEnumerator WaitGlareDone()
        {
            string finishKey = "Finish";
            _glareAnimator.SetBool(finishKey, true);
            // Waits until layer 0's current state reports a normalized time of 1, one full play of
            // that state.
            while (_glareAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
            {
                yield return null;
            }
            // Clears the flag so the next ShowAnimation starts the glare from its normal state.
            _glareAnimator.SetBool(finishKey, false);
            _glare.SetActive(false);
            _background.SetActive(false);
        }
        public void CloseAnimation()
        {
            StartCoroutine(FadeOut());
            StartCoroutine(WaitGlareDone());
        }
    }
}
