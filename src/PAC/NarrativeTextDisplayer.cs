/*
 * Singleton narrative dialog that types text at a speed matched to an optional voice clip. It
 * opens and closes through an Animator bool and blocks player interaction while open. When the
 * typing finishes, OnComplete stops the audio and a Timer starts. With auto-dialog on, the skip
 * action fires after 3 seconds. SetSkipButtonAction must be called to provide that action.
 */
using UnityEngine;
using UnityEngine.Events;
using com.kleberswf.lib.core;
using UnityEngine.UI;
using GARRETRA.Utility;

namespace GARRETRA.PAC
{
    public class NarrativeTextDisplayer : Singleton<NarrativeTextDisplayer>
    {
        [SerializeField] private Animator _panel = default;
        [SerializeField] private Text _textHolder = default;
        [SerializeField] private Button _skipButton = default;

        private float _currentIndex;
        [SerializeField] private float _defaultTypingSpeed = 10f;
        private float _typingSpeed = 10f;
        private string _currentText = string.Empty;
        /// <summary>
        /// Audio flags track whether a voice clip is playing and has finished, so Skip only stops a
        /// clip that is still running.
        /// </summary>
        private bool _isAudioComplete;
        private bool _isPlayAudio;
        private bool _isDone;
        public bool IsDone { get { return _isDone; } }
        private bool _isOpen = false;
        public bool IsOpen { get { return _isOpen; } }
        private AudioSource _source;
        private UnityAction CurrentSkipAction;
        /// <summary>
        /// Set when typing finishes, so the auto-dialog countdown starts; cleared by the skip
        /// action.
        /// </summary>
        bool _startCountUp;
        Timer _timer;

        const string _openAnimKey = "Open";

        protected override void Awake()
        {
            base.Awake();

            _isOpen = false;
            // The timer is added at runtime to this object and shared by every line shown.
            _timer = gameObject.AddComponent<Timer>();
            _panel.SetBool(_openAnimKey, _isOpen);
        }

        private void Update()
        {
            if (string.IsNullOrEmpty(_currentText))
                return;

            // Typing pauses while the game is paused.
            if (Time.timeScale == 0)
                return;

            _currentIndex += _typingSpeed * Time.deltaTime;
            if (_currentIndex < _currentText.Length)
            {
                _textHolder.text = _currentText.Substring(0, (int)_currentIndex);
            }
            else
            {
                _textHolder.text = _currentText;

                // Runs only on the first frame the text is fully shown, because OnComplete sets
                // _isDone.
                if (!_isDone)
                {
                    OnComplete();
                    _startCountUp = true;
                    _timer.ResetTimer();
                    _timer.StartCountUp();
                }
            }

            // After 3 seconds with auto-dialog on, the skip action runs. It clears _startCountUp,
            // so it fires once per line.
            if (_startCountUp && Singleton<GameData>.Instance.AutoDialog)
            {
                if (_timer.GetCurrentTimer() >= 3f)
                {
                    if (CurrentSkipAction != null)
                        CurrentSkipAction();
                }
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            _panel = null;
            _textHolder = null;
            _skipButton = null;
            _source = null;
        }

        /// <summary>
        /// Jumps to the end; Update then completes the line. A voice clip still playing is cut off.
        /// </summary>
        public void Skip()
        {
            if (!string.IsNullOrEmpty(_currentText))
            {
                _currentIndex = _currentText.Length;
                if (_isPlayAudio && !_isAudioComplete && _source != null)
                    _source.Stop();
            }
        }

        /// <summary>
        /// A clip that does not loop sets the typing speed so the text ends with the audio. For
        /// example, 50 characters and a 5 second clip give 10 characters per second. Looping clips
        /// or no audio use the default speed.
        /// </summary>
        public void ShowText(string text, AudioDetail audio)
        {
            _isDone = false;
            _textHolder.text = string.Empty;
            _currentText = text;
            _currentIndex = 0;

            _typingSpeed = _defaultTypingSpeed;
            if (audio != null && audio.Clip != null)
            {
                if (!audio.Loop)
                    _typingSpeed = (float)text.Length / audio.Clip.length;

                _isPlayAudio = true;
                _isAudioComplete = false;
                _source = Singleton<AudioManager>.Instance.PlaySFX(audio, false);
            }
            else
            {
                _isPlayAudio = false;
            }

            if (Singleton<PlayerInteractionHandler>.Instance != null)
                Singleton<PlayerInteractionHandler>.Instance.enabled = false;

            _isOpen = true;
            _panel.SetBool(_openAnimKey, _isOpen);
        }

        /// <summary>
        /// Stops any source, clears the audio flags and marks the line done. It also pins the index
        /// to the end.
        /// </summary>
        private void OnComplete()
        {
            if (_source != null)
            {
                _source.Stop();
            }

            _isAudioComplete = true;
            _isPlayAudio = false;

            _isDone = true;
            _currentIndex = _currentText.Length;
        }

        public void Close()
        {
            _isOpen = false;
            _panel.SetBool(_openAnimKey, _isOpen);

            if (Singleton<PlayerInteractionHandler>.Instance != null)
                Singleton<PlayerInteractionHandler>.Instance.enabled = true;
        }

        /// <summary>
        /// Wraps the callback so both the button and auto-dialog also stop the countdown. Earlier
        /// button listeners are removed.
        /// </summary>
        public void SetSkipButtonAction(UnityEngine.Events.UnityAction callback)
        {
            CurrentSkipAction = () => {
                callback();
                _startCountUp = false;
                _timer.StopTimer();
            };
            
            _skipButton.onClick.RemoveAllListeners();
            _skipButton.onClick.AddListener(CurrentSkipAction);
        }
    }
}
