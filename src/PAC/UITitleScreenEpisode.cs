/*
 * Shows an episode title card. Show applies Fade(1, 0), sets the background and the quoted episode
 * title, and activates the panel. DoShow then waits for that fade to finish, runs Fade(0, 1) and
 * waits again. After holding for four seconds it hides the panel and clears IsOpen.
 */
using UnityEngine;
using UnityEngine.UI;

using com.kleberswf.lib.core;
using DG.Tweening;
using System.Collections;
using GARRETRA.Data;

namespace GARRETRA.PAC {
    public class UITitleScreenEpisode : Singleton<UITitleScreenEpisode> {
        [SerializeField] private GameObject _panel;
        [SerializeField] private FadeScreenCanvas _fadeScreen;
        [SerializeField] private Image _backgroundHolder;
        [SerializeField] private Text _episodeTitleText;
        /// <summary>
        /// Serialized under the Debug header so it can be watched in the inspector. It is true from
        /// Show until the end of DoShow.
        /// </summary>
        [SerializeField, Header("Debug")] private bool _isOpen = false;
        public bool IsOpen { get { return _isOpen; } }
        protected override void Awake() {
            base.Awake();
            _panel.gameObject.SetActive(false);
            _fadeScreen.Fade(0f, 0f);
        }
        protected override void OnDestroy() {
            base.OnDestroy();
            _panel = null;
            _fadeScreen = null;
            _backgroundHolder = null;
            _episodeTitleText = null;
        }
        /// <summary>
        /// A null sprite keeps the previous background. The episode must not be null because its
        /// Title is read. A title X is shown with quotes as "X".
        /// </summary>
        public void Show(Sprite arcTitleScreen, EpisodeData episode) {
            _fadeScreen.Fade(1, 0);
            _isOpen = true;
            if (arcTitleScreen != null) {
                _backgroundHolder.sprite = arcTitleScreen;
            }
            _episodeTitleText.text = "\"" + episode.Title + "\"";
            _panel.SetActive(true);
            StartCoroutine(DoShow());
        }

        /// <summary>
        /// Each while loop yields one frame at a time until the fade reports it has finished. If
        /// Show is called again before this ends, a second coroutine runs too, and the first one
        /// still hides the panel and clears _isOpen when its four seconds are up.
        /// </summary>
        IEnumerator DoShow() {
            while (_fadeScreen.IsFading) {
                yield return null;
            }
            _fadeScreen.Fade(0f, 1f);
            while (_fadeScreen.IsFading) {
                yield return null;
            }

            yield return new WaitForSeconds(4f);

            _panel.SetActive(false);
            _isOpen = false;
        }
    }
}
