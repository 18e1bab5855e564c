/*
 * Shows one encyclopedia list entry in either an unlocked or a locked form. The first Init
 * overload shows type, title and episode texts and wires the button to report the entry's index.
 * The second overload hides those texts, shows the lock and stroke line, and binds a plain action.
 * Both overloads set every toggle explicitly, so an item reused from a pool shows the correct mode
 * whatever it showed before. SetExplanation fills the explanation text separately, after Init.
 */
using UnityEngine;
using UnityEngine.UI;
using GARRETRA.Data;
using GARRETRA.Utility;
using System;
using com.kleberswf.lib.core;
using UnityEngine.Events;

namespace GARRETRA
{
    public class UIIslamicEncyclopediaItem : MonoBehaviour
    {
        [SerializeField]
        private Button _button;
        [SerializeField]
        private Image _background;
        [SerializeField]
        private Image _iconType;
        [SerializeField]
        private RectTransform _lock;
        [SerializeField]
        private Text _typeHolder;
        [SerializeField]
        private Text _titleHolder;
        [SerializeField]
        private Text _episodeNumberHolder;
        [SerializeField]
        private Text _explanation;
        [SerializeField]
        private RectTransform _strokeLine;

        private void OnDestroy()
        {
            _button = null;
            _background = null;
            _iconType = null;
            _lock = null;
            _typeHolder = null;
            _titleHolder = null;
            _episodeNumberHolder = null;
            _explanation = null;
            _strokeLine = null;
        }

        /// <summary>
        /// index is captured in the lambda so that one shared handler can tell which entry was
        /// clicked.
        /// </summary>
        public void Init(int index, IslamicEncyclopediaData.ExplanationType type, string title, string seasonTitle, int episodeNumber, Sprite background, Sprite icon, UnityAction<int> Action)
        {
            _typeHolder.gameObject.SetActive(true);
            _titleHolder.gameObject.SetActive(true);
            _episodeNumberHolder.gameObject.SetActive(true);
            _explanation.gameObject.SetActive(true);
            _lock.gameObject.SetActive(false);

            _strokeLine.gameObject.SetActive(false);

            _background.sprite = background;
            _iconType.sprite = icon;

            SetTypeText(type);

            _titleHolder.text = title;
            SetEpisodeNumber(seasonTitle, episodeNumber);
            UIUtility.SetButtonAction(_button, () => { Action(index); });
        }

        public void Init(Sprite background, Sprite icon, UnityAction Action)
        {
            _typeHolder.gameObject.SetActive(false);
            _titleHolder.gameObject.SetActive(false);
            _episodeNumberHolder.gameObject.SetActive(false);
            _explanation.gameObject.SetActive(false);
            _lock.gameObject.SetActive(true);

            _strokeLine.gameObject.SetActive(true);

            _background.sprite = background;
            _iconType.sprite = icon;

            UIUtility.SetButtonAction(_button, Action);
        }

        private void SetTypeText(IslamicEncyclopediaData.ExplanationType type)
        {
            // Ayat and Hadits get their own labels; any other ExplanationType value falls through
            // to "Penjelasan".
            _typeHolder.text = type == IslamicEncyclopediaData.ExplanationType.Ayat ? "Ayat" : (type == IslamicEncyclopediaData.ExplanationType.Hadits ? "Hadits" : "Penjelasan");
        }

        private void SetEpisodeNumber(string seasonTitle, int episodeNumber)
        {
            // An episodeNumber of -1 means no episode and leaves the text empty; for example
            // ("Season 2", 5) gives "Season 2 episode 5".
            _episodeNumberHolder.text = episodeNumber != -1 ? string.Format("{0} episode {1}", seasonTitle, episodeNumber) : string.Empty;
        }

        /// <summary>
        /// explanation must not be null, since its Length is read directly.
        /// </summary>
        public void SetExplanation(string explanation)
        {
            int maxLength = 40;
            // Strings of 40 characters or fewer are shown unchanged. Longer ones go through
            // ShortenSentence, and PadRight to the current length plus 3 then appends exactly
            // three dots.
            if (explanation.Length > maxLength)
            {
                explanation = explanation.ShortenSentence(maxLength);
                explanation = explanation.PadRight(explanation.Length + 3, '.');
            }

            _explanation.text = explanation;
        }
    }
}
