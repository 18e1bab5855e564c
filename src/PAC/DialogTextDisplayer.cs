/*
 * Types out one DialogInfo at a time into a popup panel and drives the speaker's talking animation
 * and voice clip around it. ShowText resets the state, fills in the name and icon, starts the
 * speaker and audio, disables player interaction and opens the panel. Update then reveals more
 * characters each unpaused frame. When the full text shows, OnComplete stops the audio and hands
 * the speaker back to automatic rendering, and a timer starts. With AutoDialog on, the skip action
 * fires once that timer reaches three seconds. Close hides the panel and re-enables interaction.
 */
using UnityEngine;
using UnityEngine.UI;
using com.kleberswf.lib.core;
using UnityEngine.Events;

/// <summary>
/// Dialog Text Displayer.
/// Show dialog text.
/// </summary>
 
namespace GARRETRA.PAC
{
	public class DialogTextDisplayer : MonoBehaviour
	{
		[SerializeField]
        private PopupAnimator _panel;
		[SerializeField]
		private Text _textHolder;
		[SerializeField]
		private Text _nameHolder;
        [SerializeField]
        private Image _iconHolder;
        [SerializeField]
        private Button _skipButton;
        [SerializeField]
        private Sprite _anonymousIcon;

		public bool IsDone
		{
			get{
				return _isDone;
			}
		}

        public bool IsOpen
        {
            get
            {
                return _panel.IsOpen;
            }
        }

        const string _openAnimKey = "Open";
		/// <summary>
		/// A float, so fractional per-frame progress builds up. It is truncated to an int only for
		/// Substring.
		/// </summary>
		private float _currentIndex;
		private bool _isAudioComplete;
		private bool _isPlayAudio;
		private bool _isDone;
		private DialogInfo _currentDialog;
		private AudioSource _source;

        [SerializeField]
        private float _defaultTypingSpeed = 10;
        /// <summary>
        /// Characters per second. ShowText resets it to _defaultTypingSpeed, or for a non-looping
        /// clip to the text length divided by the clip length.
        /// </summary>
        private float _typingSpeed = 10;

        /// <summary>
        /// Wrapper built by SetSkipButtonAction. Both the skip button and the auto-dialog timeout
        /// invoke it.
        /// </summary>
        UnityAction CurrentSkipAction;

        private bool _startCountUp;
        private Timer _timer;

        private void Awake()
        {
            // The Timer is added here at runtime, so Update and SetSkipButtonAction need Awake to
            // have run first.
            _timer = gameObject.AddComponent<Timer>();
            _panel.Close();
        }

        private void Update()
		{
			if (_currentDialog == null || string.IsNullOrEmpty (_currentDialog.Text)) {
				return;
			}

            // While timeScale is 0, both typing and the auto-advance check freeze.
            if (Time.timeScale == 0)
                return;

            // Example: at speed 10 and 60 fps each frame adds about 0.167, so a 25-character line
            // takes 2.5 seconds.
            _currentIndex += _typingSpeed * Time.deltaTime;
			if (_currentIndex < _currentDialog.Text.Length) {
				_textHolder.text = _currentDialog.Text.Substring (0, (int)_currentIndex);
			} else {
				_textHolder.text = _currentDialog.Text;
				// _isDone makes OnComplete and the timer restart run once per dialog, not on every
				// frame after the text is full.
				if (!_isDone) {
                    OnComplete();
                    _startCountUp = true;
                    _timer.ResetTimer();
                    _timer.StartCountUp();
                }
            }

            // The skip action clears _startCountUp itself, so it runs once. If no skip action has
            // been set, this check simply repeats each frame.
            if(_startCountUp && Singleton<GameData>.Instance.AutoDialog)
            {
                if(_timer.GetCurrentTimer() >= 3)
                {
                    if(CurrentSkipAction != null)
                        CurrentSkipAction.Invoke();
                }
            }

        }

        private void OnDestroy()
        {
            _panel = null;
            _textHolder = null;
            _nameHolder = null;
            _iconHolder = null;
            _skipButton = null;
            _anonymousIcon = null;
            _currentDialog = null;
            _source = null;
        }

        public void Skip()
		{
            // Moving the index to the end makes the next unpaused Update show the full text and
            // call OnComplete. Only audio that has not finished is stopped here.
            if (!string.IsNullOrEmpty(_currentDialog.Text))
            {
                _currentIndex = _currentDialog.Text.Length;
                if (_isPlayAudio && !_isAudioComplete && _source != null)
                {
                    _source.Stop();
                }
            }
        }

        /// <summary>
        /// Show the dialog text with speaker name.
        /// </summary>
		public void ShowText (DialogInfo info)
		{
		    _currentDialog = info;
			_isDone = false;
			_textHolder.text = string.Empty;
			_currentIndex = 0;
            // The anonymous icon is the default. It is replaced only when the profile yields an
            // icon.
            _iconHolder.sprite = _anonymousIcon;
            CharacterProfile profile = null;
            // Multi-speaker dialogs read the profile from Speakers. A single dialog with a null
            // Speaker leaves profile null and shows "Anonymous".
            if (!_currentDialog.IsMultiSpeaker)
            {
                profile = info.Speaker != null ? info.Speaker.CharacterProfile : null;
            }
            else
            {
                profile = info.Speakers.CharacterProfile;
            }

            if (profile != null)
            {
                _nameHolder.text = profile.Name;
                if (profile.Icons != null)
                {
                    Sprite icon = null;
                    // The same Icon key is resolved with GetIcon for default dialogs and with
                    // GetGridIcon otherwise.
                    if (info.DefaultDialog)
                    {
                        icon = profile.GetIcon(_currentDialog.Icon);
                    }
                    else
                    {
                        icon = profile.GetGridIcon(_currentDialog.Icon);
                    }
                    if (icon != null)
                    {
                        _iconHolder.sprite = icon;
                        _iconHolder.gameObject.SetActive(true);
                    }
                    else
                    {
                        _iconHolder.gameObject.SetActive(false);
                    }
                }
                else
                {
                    _iconHolder.gameObject.SetActive(false);
                }
            }
            else
            {
                _nameHolder.text = "Anonymous";
            }

            //Character start talking
            if (!_currentDialog.IsMultiSpeaker)
            {
                if (_currentDialog.Speaker != null)
                {
                    // Auto rendering is switched off before the talk or custom animation starts,
                    // and OnComplete switches it back on. A custom animation named "<None>" leaves
                    // the speaker untouched.
                    if (!info.CustomAnimation)
                    {
                        _currentDialog.Speaker.SetAutoRenderer(false);
                        _currentDialog.Speaker.Talk();
                    }
                    else
                    {
                        if (_currentDialog.Animation.AnimationName != "<None>")
                        {
                            _currentDialog.Speaker.SetAutoRenderer(false);
                            _currentDialog.Speaker.SetAnimation(_currentDialog.Animation.AnimationName
                                                                , _currentDialog.Animation.TimeScale, _currentDialog.Animation.Loop, _currentDialog.Animation.PlaySFX);
                        }
                    }
                     
                }
            }
            else
            {
                _currentDialog.Speakers.SetAutoRenderer(false);
                _currentDialog.Speakers.Talk();
            }

            _typingSpeed = _defaultTypingSpeed;
            if (info.Audio.Clip != null)
            {
                if (!info.Audio.Loop)
                {
                    // Syncs typing to the voice. For example, a 40-character line with a 4-second
                    // clip gives 10 characters per second, so the text ends with the clip.
                    _typingSpeed = info.Text.Length / info.Audio.Clip.length;
                }

                _isPlayAudio = true;
                _isAudioComplete = false;
                _source = Singleton<AudioManager>.Instance.PlaySFX(info.Audio, false);
            }
            else
            {
                _isPlayAudio = false;
            }

            // Interaction stays disabled until Close, not just until the text completes.
            if(Singleton<PlayerInteractionHandler>.Instance != null)
            {
                Singleton<PlayerInteractionHandler>.Instance.enabled = false;
            }

			_panel.Open ();
		}

		//As soon text is completed it must be stopped immediately
		private void OnComplete()
		{
			if (_source != null) {
				_source.Stop ();
			}

			_isAudioComplete = true;
			_isPlayAudio = false;
			_isDone = true;

            // Keeps the index at the end so later frames show the whole text, while _isDone stops
            // OnComplete from running again.
            _currentIndex = _currentDialog.Text.Length;

            if (!_currentDialog.IsMultiSpeaker)
            {
                if (_currentDialog.Speaker != null)
                    _currentDialog.Speaker.SetAutoRenderer(true);
            }
            else
            {
                _currentDialog.Speakers.SetAutoRenderer(true);
            }
        }
            
		public void Close(){

			_panel.Close ();

            if (Singleton<PlayerInteractionHandler>.Instance != null)
            {
                Singleton<PlayerInteractionHandler>.Instance.enabled = true;
            }

		}

        public void SetSkipButtonAction(UnityAction skipAction)
        {
            // Wrapping the action means any invocation, from the button or the timeout, also stops
            // the auto-advance timer.
            CurrentSkipAction = delegate {
                skipAction();
                _startCountUp = false;
                _timer.StopTimer();
            };
            // Clearing the listeners first leaves exactly one action on the button after each
            // call.
            _skipButton.onClick.RemoveAllListeners();
            _skipButton.onClick.AddListener(CurrentSkipAction);
        }
    }
}
