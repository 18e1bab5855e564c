/*
 * A result panel decorator that adds a star count, next and retry button wiring, and sounds driven
 * by animation events. Awake hooks the broadcaster so the panel animation's events "0" to "3" play
 * the opening sound and one sound per star. SetSortingLayer copies the scene BaseGameManager's UI
 * canvas sorting layer onto every child canvas and particle renderer, so the panel and its effects
 * render on that layer. Showing the panel comes from PanelScoreView's UpdateView.
 */
using com.kleberswf.lib.core;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GARRETRA.MiniGame
{
    public class StarPanelScoreView : PanelScoreView
    {
        private int _star;

        [SerializeField]
        private AnimationEventBroadcaster _animationEventBroadcaster;

        [SerializeField]
        private Button _nextButton;

        [SerializeField]
        private Button _retryButton;

        [Header("SFX")]
        [SerializeField]
        private AudioDetail _openingAudio;

        [SerializeField]
        private AudioDetail[] _starsAudio;

        /// <summary>
        /// Stored for callers; nothing in this class reads it.
        /// </summary>
        public int Star { get => _star; set => _star = value; }

        protected override void Awake()
        {
            base.Awake();
            // Assigned rather than added, replacing whatever callback the broadcaster held.
            _animationEventBroadcaster.OnEventRaises = OnEventRaises;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _animationEventBroadcaster = null;
            _nextButton = null;
            _retryButton = null;
            _openingAudio = null;
            _starsAudio = null;
        }

        public void SetSortingLayer()
        {
            // Expects a BaseGameManager in the scene with a UICanvas assigned.
            BaseGameManager gameManager = FindObjectOfType<BaseGameManager>();
            Canvas[] canvases = GetComponentsInChildren<Canvas>();
            ParticleSystemRenderer[] particles = GetComponentsInChildren<ParticleSystemRenderer>();

            foreach (var canvas in canvases)
            {
                canvas.sortingLayerName = gameManager.UICanvas.sortingLayerName;
            }

            foreach (var ps in particles)
            {
                ps.sortingLayerName = gameManager.UICanvas.sortingLayerName;
            }
        }

        public void SetNextBtnAction(UnityAction action)
        {
            // Clearing listeners first makes repeated calls replace the action rather than stack
            // it. The "select" sound plays before the action runs.
            _nextButton.onClick.RemoveAllListeners();
            _nextButton.onClick.AddListener(() =>
            {
                Singleton<AudioManager>.Instance.PlaySFX("select", false);
                action();
            });
        }

        public void SetRetryBtnAction(UnityAction action)
        {
            _retryButton.onClick.RemoveAllListeners();
            _retryButton.onClick.AddListener(() =>
            {
                Singleton<AudioManager>.Instance.PlaySFX("select", false);
                action();
            });
        }

        public override void UpdateView()
        {
            base.UpdateView();
        }

        private void OnEventRaises(string key)
        {
            // Keys "1" to "3" index _starsAudio 0 to 2, so the array needs at least three entries;
            // any other key is ignored.
            switch (key)
            {
                case "0":
                    Singleton<AudioManager>.Instance.PlaySFX(_openingAudio, false);
                    break;
                case "1":
                    Singleton<AudioManager>.Instance.PlaySFX(_starsAudio[0], false);
                    break;
                case "2":
                    Singleton<AudioManager>.Instance.PlaySFX(_starsAudio[1], false);
                    break;
                case "3":
                    Singleton<AudioManager>.Instance.PlaySFX(_starsAudio[2], false);
                    break;
                default:
                    break;
            }
        }
    }
}
