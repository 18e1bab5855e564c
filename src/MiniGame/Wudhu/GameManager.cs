/*
 * Runs a mini-game where the player taps shuffled movement buttons in the order of the
 * _wudhuMovements array. OnStart hides the answer slots and panels, builds an id lookup, wires
 * each button to its id and shuffles the layout; after the countdown, PreGame shows the niat
 * description with a continue button. Each tap reaches PlayAnimation, which either advances
 * _currentPosition and updates progress, score and stars before showing that movement's panel, or
 * counts a wrong move. The continue button runs GoToMain, which fades back to the buttons and
 * shows the result once every movement is done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using GARRETRA.Utility;
using Spine;
using DG.Tweening;

namespace GARRETRA.MiniGame.Wudhu
{
    public class GameManager : BaseGameManager
    {
        [SerializeField]
        [Header("Super Game Manager")]
        private WudhuMovement[] _wudhuMovements;
        [SerializeField]
        private AnswerHolder[] _wudhuSequences;
        [SerializeField]
        private GameObject _mainPanel;
        [SerializeField]
        private WudhuMovement _niatMovement;
        [SerializeField]
        private Button _continueButton;
        [SerializeField]
        private GameObject _continueTextObject;
        [SerializeField]
        private ChoiceResultView _rightResultView;
        [SerializeField]
        private ChoiceResultView _wrongResultView;
        [SerializeField]
        private UIStarTracker _starTracker;
        [SerializeField]
        private ProgressBar _progressBar;
        [SerializeField]
        private FadeScreenCanvas _fadeScreenCanvas;
        [SerializeField]
        private DefaultScoreView _score;
        [SerializeField]
        [Header("Description")]
        private GameObject _descriptionHolder;
        [SerializeField]
        private Text _description;
        [SerializeField]
        private Image _holderImage;
        [SerializeField]
        [Header("SFX")]
        private AudioDetail _wrongSFX;
        [SerializeField]
        private AudioDetail _rightSFX;

        /// <summary>
        /// White at alpha 0 hides the answer and check images while keeping them active; _visible
        /// restores full alpha without tinting the sprite.
        /// </summary>
        private Color _transparent = new Color(1, 1, 1, 0);
        private Color _visible = new Color(1, 1, 1, 1);
        private WudhuScoringSytem _scoringSystem;

        private int _maxScore;
        /// <summary>
        /// Index in _wudhuMovements of the next expected movement. It also equals the number of
        /// correct moves so far, and the game is over when it reaches the array length.
        /// </summary>
        private int _currentPosition = 0;
        /// <summary>
        /// Counts wrong taps since the last correct one; PlayAnimation hands it to the scoring
        /// system on the next correct move and then resets it to zero.
        /// </summary>
        private int _wrongMoveCounter = 0;
        /// <summary>
        /// Set while PlayAnimation runs, so ButtonAction drops further taps until the result
        /// sequence finishes.
        /// </summary>
        private bool _isAnimationPlaying = false;
        private bool _isSkeletonAnimationPlaying = false;
        /// <summary>
        /// Filled in OnStart from _wudhuMovements; Dictionary.Add throws on a repeated key, so
        /// every movement Id must be unique.
        /// </summary>
        private Dictionary<string, WudhuMovement> _wudhuMovementsDic = new Dictionary<string, WudhuMovement>();
        /// <summary>
        /// Cleared at the start of each Fade and set by OnFadeCompleted when the canvas reports the
        /// fade finished.
        /// </summary>
        private bool _fadeCompleted = false;

        protected override void Awake()
        {
            base.Awake();
            _scoringSystem = GetComponent<WudhuScoringSytem>();
            _continueButton.gameObject.SetActive(false);
            _continueTextObject.SetActive(false);

            // Every movement panel is switched on here and switched off again in OnStart.
            foreach (WudhuMovement w in _wudhuMovements)
            {
                w.AnimationPanel.SetActive(true);
            }
        }

        protected override void OnStart()
        {
            _mainPanel.SetActive(false);

            // Answer slots start invisible and are revealed one by one as correct moves fill them.
            foreach (AnswerHolder ah in _wudhuSequences)
            {
                ah.Answer.color = _transparent;
                ah.Check.color = _transparent;
            }

            foreach (WudhuMovement w in _wudhuMovements)
            {
                w.AnimationPanel.SetActive(false);
            }

            foreach (WudhuMovement w in _wudhuMovements)
            {
                _wudhuMovementsDic.Add(w.Id, w);
            }

            // Each listener closes over its own id argument, so a tap always reports the movement
            // that owns the button.
            for (int i = 0; i < _wudhuMovements.Length; i++)
            {
                SetButtonAction(_wudhuMovements[i].ButtonAction, _wudhuMovements[i].Id);
            }

            _score.Score = _scoringSystem.Score;
            _score.UpdateView();

            _starTracker.InitView(_scoringSystem);
            _descriptionHolder.SetActive(true);
            _niatMovement.AnimationPanel.SetActive(true);
            // Only the on-screen layout changes; the array order, which defines the correct
            // sequence, stays as authored.
            ShuffleButtonPosition();
        }

        protected override void OnCountDownCompleted()
        {
            StartCoroutine(PreGame());
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _wudhuMovements = null;
            _wudhuSequences = null;
            _mainPanel = null;
            _niatMovement = null;
            _continueButton = null;
            _continueTextObject = null;
            _rightResultView = null;
            _wrongResultView = null;
            _starTracker = null;
            _progressBar = null;
            _fadeScreenCanvas = null;
            _score = null;
            _descriptionHolder = null;
            _description = null;
            _holderImage = null;
            _wrongSFX = null;
            _rightSFX = null;

            _scoringSystem = null;
            _wudhuMovementsDic = null;
        }

        private IEnumerator ContinueToMain(GameObject from)
        {
            yield return GoToMain(from);
        }

        /// <summary>
        /// Opening step: hides the movement buttons and shows the niat description and symbol.
        /// After one second it wires the continue button to close the niat panel and shows the
        /// button's label.
        /// </summary>
        private IEnumerator PreGame()
        {
            SetButtonVisible(false);
            _descriptionHolder.SetActive(true);
            _description.text = _niatMovement.Description;

           
            _holderImage.sprite = _niatMovement.SuccessSymbol;
            _continueButton.gameObject.SetActive(true);
            yield return new WaitForSeconds(1f);
            SetContinueButtonAction(_niatMovement.AnimationPanel);
            _continueTextObject.SetActive(true);
        }

        private void SetContinueButtonAction(GameObject from)
        {
            // Clearing first keeps exactly one listener, so a tap runs one transition, for the
            // panel passed in most recently.
            _continueButton.onClick.RemoveAllListeners();
            _continueButton.onClick.AddListener(() =>
            {
                ContinueToMainWrapper(from);
            });
        }

        private void ButtonAction(string id)
        {
            if (!_isAnimationPlaying)
            {
                StartCoroutine(PlayAnimation(id));
            }
        }

        private void SetButtonAction(Button button, string id)
        {
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() =>
            {
                ButtonAction(id);
            });
        }

        private IEnumerator PlayAnimation(string id)
        {
            // An unknown id is ignored without touching any flag or button state.
            if (_wudhuMovementsDic.ContainsKey(id))
            {
                _isAnimationPlaying = true;
                SetButtonVisible(false);
                SetButtonEnabled(false);

                WudhuMovement movement = _wudhuMovementsDic[id];
                // The tapped id is compared with the movement at _currentPosition in array order.
                // For example, with five movements and two correct taps so far, only the third
                // array entry counts as right.
                if (id == _wudhuMovements[_currentPosition].Id)
                {
                    _currentPosition += 1;
                    // Progress is correct moves over the total; the third correct tap of five
                    // sends 3 / 5 = 0.6.
                    _progressBar.UpdateProgess((float)_currentPosition / (float)_wudhuMovements.Length);
                    // Wrong taps are reported before _wrongMoveCounter is reset below, so the
                    // count applies to this correct move.
                    _scoringSystem.CorrectMove(_wrongMoveCounter);
                    _score.Score = _scoringSystem.Score;
                    _score.UpdateView();
                    _starTracker.UpdateSlider((float)_scoringSystem.Score / (float)_scoringSystem.MaxScore);
                    _wrongMoveCounter = 0;

                    AudioManager.Instance.PlaySFX(_rightSFX);
                    _rightResultView.ImageHolder.sprite = movement.SuccessSymbol;
                    yield return StartCoroutine(_rightResultView.ShowResult());
                    // Once inaccessible, the movement is skipped by SetButtonVisible and
                    // SetButtonEnabled, so its hidden button stays hidden.
                    movement.IsAccessable = false;

                    movement.ButtonAction.gameObject.SetActive(false);
                    // Panels are swapped only after the fade reaches 1 over one second; the fade
                    // back to 0 below takes two seconds.
                    yield return StartCoroutine(Fade(1, 1));

                    // _currentPosition was already incremented, so minus one gives this movement's
                    // slot in the sequence.
                    _wudhuSequences[_currentPosition-1].Answer.sprite = movement.SuccessSymbol;
                    _wudhuSequences[_currentPosition-1].Answer.color = _visible;
                    _wudhuSequences[_currentPosition-1].Check.color = _visible;
                    _description.text = movement.Description;
                    _holderImage.sprite = movement.SuccessSymbol;
                    
                    _mainPanel.SetActive(false);
                    movement.AnimationPanel.SetActive(true);
                    _descriptionHolder.SetActive(true);

                    AudioManager.Instance.PlaySFX(movement.Audio);
                    yield return StartCoroutine(Fade(0, 2));
                    yield return new WaitForSeconds(1);
                    
                    // The continue button is wired to hide this movement's panel when the player
                    // moves on.
                    SetContinueButtonAction(movement.AnimationPanel);
                    _continueTextObject.SetActive(true);
                    _continueButton.gameObject.SetActive(true);
                }
                else
                {
                    _wrongMoveCounter++;
                    AudioManager.Instance.PlaySFX(_wrongSFX);
                    _wrongResultView.ImageHolder.sprite = movement.SuccessSymbol;
                    yield return StartCoroutine(_wrongResultView.ShowResult());
                    // A wrong move re-enables the buttons at once, while the correct branch leaves
                    // them disabled until GoToMain.
                    SetButtonEnabled(true);
                }
                // Both branches end here, releasing the tap lock and showing every button that is
                // still accessible.
                _isAnimationPlaying = false;
                SetButtonVisible(true);
            }
        }

        private IEnumerator DoShowResult(int score, int star)
        {
            yield return new WaitForSeconds(1f);
            ShowResultPanel(score, star);
        }

        /// <summary>
        /// Leaves a movement panel: fades to 1, shows the main panel and the accessible buttons,
        /// and hides the panel it came from. It then fades back to 0 and re-enables the buttons.
        /// </summary>
        private IEnumerator GoToMain(GameObject from)
        {
            yield return StartCoroutine(Fade(1, 1));
            _holderImage.color = _visible;
            SetButtonVisible(true);
            _descriptionHolder.SetActive(false);
            _mainPanel.SetActive(true);
            from.SetActive(false);
            
            
            yield return StartCoroutine(Fade(0, 1));
            SetButtonEnabled(true);

            // After the last correct move, _currentPosition equals the array length (for example 5
            // of 5), so the final continue tap leads to the result panel after a one-second pause.
            if (_currentPosition == _wudhuMovements.Length)
            {
                yield return StartCoroutine(DoShowResult(_scoringSystem.GetResultScore(),_scoringSystem.GetStar()));
            }
        }

        /// <summary>
        /// Starts the canvas fade, then polls _fadeCompleted once per frame. The wait ends only
        /// when the canvas invokes OnFadeCompleted.
        /// </summary>
        private IEnumerator Fade(float target, float duration)
        {
            _fadeCompleted = false;
            _fadeScreenCanvas.Fade(target, duration, OnFadeCompleted);
            while (!_fadeCompleted)
            {
                yield return null;
            }
        }

        private void MovementSkeletonAnimationStateComplete(TrackEntry trackEntry)
        {
           
            _isSkeletonAnimationPlaying = false;
        }

        private void OnMovementSkeletonAnimationStateStart(Spine.AnimationState state, int trackIndex)
        {

        }

        private void OnMovementSkeletonAnimationStateStartEnd(Spine.AnimationState state, int trackIndex)
        {

        }

        private void SetButtonVisible(bool status)
        {
            // Finished movements are never shown again, because they are no longer accessible.
            foreach (WudhuMovement w in _wudhuMovements)
            {
                if (w.IsAccessable)
                {
                    w.ButtonAction.gameObject.SetActive(status);
                }
            }
        }

        private void SetButtonEnabled(bool status)
        {
            foreach (WudhuMovement w in _wudhuMovements)
            {
                if (w.IsAccessable)
                {
                    // Disabling the Button stops clicks, and a 0.7 tint on its Image dims it; full
                    // white restores it. Each button needs an Image component.
                    w.ButtonAction.enabled = status;
                    if (status)
                    {
                        w.ButtonAction.GetComponent<Image>().color = new Color(1, 1, 1, 1);
                    }
                    else
                    {
                        w.ButtonAction.GetComponent<Image>().color = new Color(0.7f, 0.7f, 0.7f, 0.7f);
                    }
                }
            }
        }

        /// <summary>
        /// Swaps button layouts at random. It first snapshots every button's anchored position and
        /// anchors, so later writes never read an already moved value. It then gives button i the
        /// layout recorded at index arr[i]; for example, arr = {2, 0, 1} puts button 0 where button
        /// 2 was.
        /// </summary>
        private void ShuffleButtonPosition()
        {
            Vector3[] pos = new Vector3[_wudhuMovements.Length];
            Vector2[] anchorMax = new Vector2[_wudhuMovements.Length];
            Vector2[] anchorMin = new Vector2[_wudhuMovements.Length];
            int[] arr = new int[_wudhuMovements.Length];

            for (int i = 0; i < _wudhuMovements.Length; i++)
            {
                pos[i] = _wudhuMovements[i].ButtonAction.GetComponent<RectTransform>().anchoredPosition;
                anchorMax[i] = _wudhuMovements[i].ButtonAction.GetComponent<RectTransform>().anchorMax;
                anchorMin[i] = _wudhuMovements[i].ButtonAction.GetComponent<RectTransform>().anchorMin;
                arr[i] = i;
            }

            arr = ItemGenerator.Shuffle(arr);
            for (int i = 0; i < _wudhuMovements.Length; i++)
            {
                int randomIndex = arr[i];
                _wudhuMovements[i].ButtonAction.GetComponent<RectTransform>().anchoredPosition = pos[randomIndex];
                _wudhuMovements[i].ButtonAction.GetComponent<RectTransform>().anchorMax = anchorMax[randomIndex];
                _wudhuMovements[i].ButtonAction.GetComponent<RectTransform>().anchorMin = anchorMin[randomIndex];
            }
        }

        private void OnFadeCompleted()
        {
            _fadeCompleted = true;
        }

        /// <summary>
        /// Hides the continue button and its label before starting the transition, so it cannot be
        /// tapped again while GoToMain runs.
        /// </summary>
        private void ContinueToMainWrapper(GameObject from)
        {
            _continueButton.gameObject.SetActive(false);
            _continueTextObject.SetActive(false);
            AudioManager.Instance.PlaySFX("select");
            StartCoroutine(ContinueToMain(from));
        }

        /// <summary>
        /// One slot of the answer strip: the movement sprite and its check mark. It is serializable
        /// so the array can be filled in the inspector.
        /// </summary>
        [System.Serializable]

        private struct AnswerHolder
        {
            public Image Answer;
            public Image Check;
        }
    }
}
