/*
 * A singleton hint panel that types text out one character at a time. ShowText resets the typing
 * and blocks player interaction. Update reveals characters at _typingSpeed per second. Skip jumps
 * to the end, and Close hides the panel and gives back interaction.
 */
using UnityEngine;
using com.kleberswf.lib.core;
using UnityEngine.UI;
using GARRETRA.Utility;

namespace GARRETRA.PAC
{
    public class HintTextDisplayer : Singleton<HintTextDisplayer>
    {
        [SerializeField] private GameObject _panel = default;
        [SerializeField] private Text _textHolder = default;
        [SerializeField] private Button _skipButton = default;

        [SerializeField] private float _typingSpeed = 10f;
        /// <summary>
        /// Kept as a float so that fractions of a character add up over frames.
        /// </summary>
        private float _currentIndex;
        private string _currentText = string.Empty;

        /// <summary>
        /// True when there is no text or every character is already shown.
        /// </summary>
        public bool IsDone { get { return string.IsNullOrEmpty(_currentText) || _currentIndex >= _currentText.Length; } }

        protected override void Awake()
        {
            base.Awake();

            _panel.SetActive(false);
        }

        private void Update()
        {
            if (string.IsNullOrEmpty(_currentText))
                return;

            // With _typingSpeed 10, half a second gives index 5, so the first 5 characters show.
            // Once the index passes the length, the full text is used, which keeps Substring in
            // range.
            _currentIndex += _typingSpeed * Time.deltaTime;
            if (_currentIndex < _currentText.Length)
            {
                _textHolder.text = _currentText.Substring(0, (int)_currentIndex);
            }
            else
            {
                _textHolder.text = _currentText;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            _panel = null;
            _textHolder = null;
            _skipButton = null;
        }

        public void Skip()
        {
            if (!string.IsNullOrEmpty(_currentText))
                _currentIndex = _currentText.Length;
        }

        /// <summary>
        /// Clears the visible text before showing the panel, so old text does not flash. Also
        /// disables the interaction handler if one exists.
        /// </summary>
        public void ShowText(string text)
        {
            _textHolder.text = string.Empty;
            _currentText = text;
            _currentIndex = 0;

            if (Singleton<PlayerInteractionHandler>.Instance != null)
                Singleton<PlayerInteractionHandler>.Instance.enabled = false;

            _panel.SetActive(true);
        }

        public void Close()
        {
            _panel.SetActive(false);

            if (Singleton<PlayerInteractionHandler>.Instance != null)
                Singleton<PlayerInteractionHandler>.Instance.enabled = true;
        }

        public void SetSkipButtonAction(UnityEngine.Events.UnityAction callback)
        {
            // Replaces any earlier listeners, so the button only ever runs the latest callback.
            _skipButton.onClick.RemoveAllListeners();
            _skipButton.onClick.AddListener(callback);
        }
    }
}
