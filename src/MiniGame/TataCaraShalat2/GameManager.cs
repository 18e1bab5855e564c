/*
 * Runs a quiz in which each screen shows one entry of a configured sequence of GerakanShalat and
 * the player must pick the entry that comes next from a row of shuffled buttons. OnStart loads the
 * sequence, shows entry 0 and builds the first round. Each click goes through ChooseAnswer into
 * the PlayAnimation coroutine. A wrong pick locks that button. A right pick scores, fades out,
 * moves the display forward one entry and rebuilds the choices. After the last entry it plays that
 * entry's recitation and shows the result panel. The round state (_currentQuestion,
 * _currentAnswerIndex, _wrongChoiceCounter) is shared by GenerateAnswerList, PlayAnimation and
 * PlayBacaan.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using GARRETRA.Utility;
using GARRETRA.MiniGame;
using com.kleberswf.lib.core;
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.MiniGame.TataCaraShalat2
{
    /// <summary>
    /// Needs a WudhuScoringSytem on the same GameObject. _answerButtonList, _wrongIndicator and
    /// _answerMagnifier are indexed in parallel, so the last two need at least as many entries as
    /// there are buttons.
    /// </summary>
    public class GameManager : BaseGameManager
    {
        #region Fields

        [Header("Answer Choice")]
        [SerializeField]
        private OptionButton[] _answerButtonList;
        [SerializeField]
        private OptionIndicator[] _wrongIndicator;
        [SerializeField]
        private AnswerMagnifier[] _answerMagnifier;
        [SerializeField]
        private AudioDetail _rightSFX;
        [SerializeField]
        private AudioDetail _wrongSFX;

        [Header("Question")]
        [SerializeField]
        private Image _questionImageHolder;
        [SerializeField]
        private Image _helperImageHolder;

        [Header("Details Holder")]
        [SerializeField]
        private RectTransform _latinHolder;
        [SerializeField]
        private RectTransform _arabicHolder;
        [SerializeField]
        private ImageTextFitter _textFitter;
        [SerializeField]
        private Button _switchButton;
        [SerializeField]
        private Button _soundButton;

        [Header("Latin Details")]
        [SerializeField]
        private Text _latinTitleTextHolder;
        [SerializeField]
        private Text _descriptionTextHolder;

        [Header("Arabic Details")]
        [SerializeField]
        private Text _arabicTitleTextHolder;
        [SerializeField]
        private Image _descriptionImageHolder;

        [SerializeField]
        private UIStarTracker _starTracker;
        [SerializeField]
        private ProgressBar _progressBar;

        [SerializeField, Header("Game Manager")]
        private float _reminderWaitTime = 120f;
        [SerializeField]
        private LevelConfiguration _defaultConfiguration;
        [SerializeField]
        private DefaultScoreView _score;
        [SerializeField]
        private FadeScreenCanvas _fadeScreenCanvas;

        private WudhuScoringSytem _scoringSystem;
        private AudioSource _soundBacaan;
        private Color _transparent = new Color(1f, 1f, 1f, 0f);
        private Color _solid = new Color(1f, 1f, 1f, 1f);
        private GerakanShalat[] _gerakanShalats;
        private GerakanShalat[] _gerakanShalatsTemp;
        private GerakanShalat[] _answerList;
        private Vector3 _hide = new Vector3(0f, 0f, 0f);
        /// <summary>
        /// Captured from the Latin holder's scale in OnStart and reused as the "visible" scale when
        /// either holder is switched in.
        /// </summary>
        private Vector3 _show;
        /// <summary>
        /// Index of the entry that is the correct choice this round; the entry on screen is always
        /// the one before it, at _currentQuestion - 1.
        /// </summary>
        private int _currentQuestion;
        private int _answerListCount;
        /// <summary>
        /// Button slot that holds the correct choice after the final shuffle in GenerateAnswerList.
        /// </summary>
        private int _currentAnswerIndex;

        /// <summary>
        /// Wrong picks in the current round, passed to CorrectMove and then reset to zero.
        /// </summary>
        private int _wrongChoiceCounter;

        private bool _isLatinShown = true;
        /// <summary>
        /// Set by the fade callback and polled by the coroutine to wait for a fade to finish.
        /// </summary>
        private bool _fadeComplete;
        /// <summary>
        /// Gates the idle-hint timer so it only counts while a round's buttons are ready.
        /// </summary>
        private bool _isIdleStart;

        private string _tempString;
        
        private float _timeElapsed;

        #endregion Fields

        #region Structs

        [Serializable]
        struct OptionButton
        {
            public Button ButtonHolder;
            public Button AnswerButton;
            public Image AnswerImage;
            public Animator ButtonAnimator;
        }

        [Serializable]
        struct OptionIndicator
        {
            public Image WrongIndicator;
            public Animator IndicatorAnimator;
        }
    
        [Serializable]
        struct AnswerMagnifier
        {
            public Image AnswerImage;
            public Text NamaGerakan;
        }

        #endregion Structs

        #region MonoBehaviours

        protected override void Awake()
        {
            base.Awake();
            _scoringSystem = GetComponent<WudhuScoringSytem>();
        }

        protected override void OnStart()
        {
            // The `as` cast yields null both when nothing is stored and when a different
            // configuration type is stored, and either case falls back to the default asset.
            LevelConfiguration config = Singleton<GameData>.Instance.LevelConfiguration as LevelConfiguration;
            
            if (config == null)
            {
                config = _defaultConfiguration;
            }

            // The Latin view starts visible and the Arabic view is scaled to zero.
            _show = _latinHolder.transform.localScale;
            _arabicHolder.transform.localScale = _hide;

            SetSwitchButtonAction();
            SetSoundButtonAction();

            _isIdleStart = false;
            // The sequence needs at least two entries, because entry 0 is only shown and the first
            // correct answer is entry 1.
            _gerakanShalats = config.GerakanShalats;

            _questionImageHolder.sprite = _gerakanShalats[0].GerakanSprite;
            _latinTitleTextHolder.text = _gerakanShalats[0].NamaGerakan;
            _arabicTitleTextHolder.text = _gerakanShalats[0].NamaGerakan;
            _descriptionTextHolder.text = _gerakanShalats[0].DeskripsiGerakan;
            _descriptionImageHolder.sprite = _gerakanShalats[0].DeskripsiArab;
            _textFitter.ChangeImage();

            _currentQuestion = 1;
            _answerListCount = _answerButtonList.Length;
            _answerList = new GerakanShalat[_answerListCount];
            // Choices are drawn from a separate copy so that shuffling never disturbs the order of
            // _gerakanShalats, which defines the question sequence.
            _gerakanShalatsTemp = new GerakanShalat[_gerakanShalats.Length];
            Array.Copy(_gerakanShalats, _gerakanShalatsTemp, _gerakanShalats.Length);

            // One point per question. For 5 entries there are 4 rounds (answers 1 to 4), so the
            // maximum is 4.
            _scoringSystem.SetMaxScore(_gerakanShalats.Length - 1);

            for (int i = 0; i < _answerButtonList.Length; i++)
            {
                SetAnswerButtonAction(_answerButtonList[i].AnswerButton, i);
                SetAnswerButtonAction(_answerButtonList[i].ButtonHolder, i);

            }

            GenerateAnswerList();

            // The clip is started and stopped at once, so _soundBacaan holds a source from the
            // start; Update then keeps the sound button's IsPlaying animation in step with it.
            _soundBacaan = Singleton<AudioManager>.Instance.PlaySFX(_gerakanShalats[_currentQuestion - 1].BunyiBacaan, false);
            
            // Auto mute
            if (_soundBacaan != null)
            {
                _soundBacaan.Stop();
            }

            _score.Score = _scoringSystem.Score;
            _score.UpdateView();

            _starTracker.InitView(_scoringSystem);
        }

        protected override void Update()
        {
            base.Update();

            // Uses IsInteractable rather than enabled, so the temporary disabling done by
            // SetAnswerButtonActive shows no indicator. A button turned non-interactable does show
            // one, including every button during the fade after a correct answer.
            for (int i = 0; i < _wrongIndicator.Length; i++)
            {
                if (_answerButtonList[i].AnswerButton.IsInteractable())
                    _wrongIndicator[i].WrongIndicator.color = _transparent;
                else
                    _wrongIndicator[i].WrongIndicator.color = _solid;
            }

            if (_isIdleStart)
            {
                _timeElapsed += Time.deltaTime;

                // Once the wait is reached the hint bool is set again every frame until
                // GenerateAnswerList clears it for the next round.
                if (_timeElapsed >= _reminderWaitTime)
                {
                    _answerButtonList[_currentAnswerIndex].ButtonAnimator.SetBool("IsTooLong", true);
                }
            }

            // Mirrors the recitation's playing state onto the sound button's animator each frame.
            if (_soundBacaan != null)
                _soundButton.GetComponent<Animator>().SetBool("IsPlaying", _soundBacaan.isPlaying);

        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Drops every reference on destroy; nothing here runs after this.
            _answerButtonList = null;
            _wrongIndicator = null;
            _answerMagnifier = null;
            _rightSFX = null;
            _wrongSFX = null;

            _questionImageHolder = null;
            _helperImageHolder = null;
            _latinHolder = null;
            _arabicHolder = null;
            _textFitter = null;
            _switchButton = null;
            _soundButton = null;

            _latinTitleTextHolder = null;
            _descriptionTextHolder = null;

            _arabicTitleTextHolder = null;
            _descriptionImageHolder = null;

            _starTracker = null;
            _progressBar = null;
            _defaultConfiguration = null;
            _score = null;
            _fadeScreenCanvas = null;
            _scoringSystem = null;
            _soundBacaan = null;
            _gerakanShalats = null;
            _gerakanShalatsTemp = null;
            _answerList = null;
        }

        #endregion MonoBehaviors

        #region CoreFunction

        /// <summary>
        /// Resets the hint timer and button animations, then puts the correct entry in slot 0. It
        /// fills the other slots by walking a shuffled copy of all entries and skipping any whose
        /// Id is already taken. Finally it shuffles the slots and finds the correct one again by
        /// Id. Example: entries A to E, 4 buttons, correct C, shuffled copy [C,A,E,B,D]: C is
        /// skipped as a duplicate, A, E and B fill slots 1 to 3, and the shuffled result [E,C,B,A]
        /// gives _currentAnswerIndex 1.
        /// </summary>
        private void GenerateAnswerList()
        {
            _timeElapsed = 0f;
            _isIdleStart = false;
            // Id is the identity used for deduplication, so two assets that share an Id count as
            // the same choice.
            GerakanShalat[] tempList = _gerakanShalatsTemp.Shuffle<GerakanShalat>();
            GerakanShalat correctAnswer = _gerakanShalats[_currentQuestion];

            for (int x = 0; x < _answerList.Length; x++)
            {
                _answerButtonList[x].ButtonAnimator.SetBool("IsPressed", false);
                _answerButtonList[x].ButtonAnimator.SetBool("IsWrong", false);
                _answerButtonList[x].ButtonAnimator.SetBool("IsTooLong", false);
                _wrongIndicator[x].IndicatorAnimator.SetBool("IsWrong", false);
            }

            // Cleared first so that entries from the previous round cannot survive into this one.
            for (int x = 0; x < _answerList.Length; x++)
                _answerList[x] = null;

            _answerList[0] = correctAnswer;
            _currentAnswerIndex = 0;
            // x walks the shuffled copy and y is the next free slot; the loop stops when the slots
            // are full or the copy is used up.
            for (int x = 0, y = 1; x < tempList.Length && y < _answerList.Length; x++)
            {
                bool isDuplicated = false;
                GerakanShalat tempGerakanShalat = tempList[x];

                for (int i = 0; i < y; i++)
                {
                    if (_answerList[i].Id == tempGerakanShalat.Id)
                    {
                        isDuplicated = true;
                        break;
                    }
                }

                if (!isDuplicated)
                {
                    _answerList[y] = tempGerakanShalat;
                    y++;
                }
            }

            // The correct entry was pinned at slot 0 during filling, so it has to be located again
            // after this shuffle.
            _answerList = _answerList.Shuffle<GerakanShalat>();
            for (int i = 0; i < _answerList.Length; i++)
            {
                if (_answerList[i].Id == correctAnswer.Id)
                {
                    _currentAnswerIndex = i;
                    break;
                }
            }

            for (int i = 0; i < _answerList.Length; i++)
            {
                _answerButtonList[i].AnswerImage.sprite = _answerList[i].GerakanButtonSprite;
                _answerButtonList[i].AnswerButton.interactable = true;
                _answerButtonList[i].ButtonHolder.interactable = true;
                _answerMagnifier[i].AnswerImage.sprite = _answerList[i].GerakanButtonSprite;
                _answerMagnifier[i].NamaGerakan.text = _answerList[i].NamaGerakan;
            }

            // Turned on last, so the hint timer only starts once the new buttons are populated and
            // clickable.
            _isIdleStart = true;
        }

        /// <summary>
        /// Toggles the Button components' enabled flag rather than interactable. This blocks clicks
        /// while leaving the wrong-choice indicators in Update untouched.
        /// </summary>
        private void SetAnswerButtonActive(bool isActive)
        {
            foreach (var item in _answerButtonList)
            {
                item.AnswerButton.enabled = isActive;
                item.ButtonHolder.enabled = isActive;
            }
        }

        #endregion CoreFunction

        #region Listeners

        private void OnFadeCompleted()
        {
            _fadeComplete = true;
        }

        /// <summary>
        /// Runs one pick. A right pick plays the transition and advances the round. A wrong pick
        /// locks only the chosen slot, counts it and re-enables clicking on the rest.
        /// </summary>
        private IEnumerator PlayAnimation(int choosenIndex)
        {
            _answerButtonList[choosenIndex].ButtonAnimator.SetBool("IsPressed", true);

            if (_currentAnswerIndex == choosenIndex)
            {
                if (_soundBacaan != null && _soundBacaan.isPlaying)
                {
                    _soundBacaan.Stop();
                }

                _scoringSystem.CorrectMove(_wrongChoiceCounter);
                _score.Score = _scoringSystem.Score;
                // Progress is measured before the increment below. With 5 entries, the first
                // correct answer (_currentQuestion 1) reports 0.2.
                _progressBar.UpdateProgress((float)_currentQuestion / (float)_gerakanShalats.Length);

                _starTracker.UpdateSlider((float)_scoringSystem.Score / (float)_scoringSystem.MaxScore);
                _wrongChoiceCounter = 0;

                Singleton<AudioManager>.Instance.PlaySFX(_rightSFX, false);

                foreach (var item in _answerButtonList)
                {
                    item.AnswerButton.interactable = false;
                    item.ButtonHolder.interactable = false;
                }

                _fadeComplete = false;
                // Fades to opaque over one second; the question content is swapped only after the
                // screen is covered.
                _fadeScreenCanvas.Fade(1f, 1f, OnFadeCompleted);

                while (!_fadeComplete)
                    yield return null;

                _questionImageHolder.sprite = _gerakanShalats[_currentQuestion].GerakanSprite;

                _latinTitleTextHolder.text = _gerakanShalats[_currentQuestion].NamaGerakan;
                _arabicTitleTextHolder.text = _gerakanShalats[_currentQuestion].NamaGerakan;
                _descriptionTextHolder.text = _gerakanShalats[_currentQuestion].DeskripsiGerakan;
                // Scroll positions of both description views are reset so the new text starts at
                // the top.
                _descriptionTextHolder.rectTransform.anchoredPosition = new Vector2(0f, 0f);

                _descriptionImageHolder.sprite = _gerakanShalats[_currentQuestion].DeskripsiArab;
                _descriptionImageHolder.rectTransform.anchoredPosition = new Vector2(0f, 0f);
                _textFitter.ChangeImage();

                // Check if it is not latin latin. Change language
                if (!_isLatinShown)
                    ChangeLanguage();

                // Set helper
                if (_gerakanShalats[_currentQuestion].HelperSprite != null)
                {
                    _helperImageHolder.gameObject.SetActive(true);
                    _helperImageHolder.sprite = _gerakanShalats[_currentQuestion].HelperSprite;
                }
                else if (_helperImageHolder.IsActive())
                {
                    _helperImageHolder.gameObject.SetActive(false);
                }

                // Advances the round; from here on _currentQuestion - 1 is the entry just put on
                // screen, which PlayBacaan relies on.
                _currentQuestion++;

                // Reached after the last entry's correct answer. For 5 entries, _currentQuestion
                // becomes 5 and progress reaches 1.
                if (_currentQuestion == _gerakanShalats.Length)
                {
                    _progressBar.UpdateProgress((float)_currentQuestion / (float)_gerakanShalats.Length);

                    _fadeScreenCanvas.Fade(0f, 2f, OnFadeCompleted);

                    while (!_fadeComplete)
                        yield return null;

                    SetAnswerButtonActive(false);

                    PlayBacaan();

                    // Invoke looks EndGame up by name, so renaming that method silently stops the
                    // game from ending. The delay is the length of the final recitation clip plus
                    // one second, so the last entry must have a clip.
                    Invoke("EndGame", _gerakanShalats[_currentQuestion - 1].BunyiBacaan.Clip.length + 1f);
                }
                else
                {
                    // The next round's choices are built while the screen is still covered, before
                    // fading back in over half a second.
                    GenerateAnswerList();

                    _fadeComplete = false;
                    _fadeScreenCanvas.Fade(0f, 0.5f, OnFadeCompleted);

                    while (!_fadeComplete)
                        yield return null;

                    SetAnswerButtonActive(true);
                }

            }
            else
            {
                _wrongIndicator[choosenIndex].IndicatorAnimator.SetBool("IsWrong", true);
                _answerButtonList[choosenIndex].ButtonAnimator.SetBool("IsWrong", true);
                _answerButtonList[choosenIndex].AnswerButton.interactable = false;
                _answerButtonList[choosenIndex].ButtonHolder.interactable = false;

                // Each wrong pick before the correct one is passed to CorrectMove when the round
                // is finally solved.
                _wrongChoiceCounter++;

                Singleton<AudioManager>.Instance.PlaySFX(_wrongSFX, false);

                SetAnswerButtonActive(true);
            }
        }

        private void EndGame()
        {
            StartCoroutine(DoShowResult(_scoringSystem.GetResultScore(), _scoringSystem.GetStar()));
        }

        /// <summary>
        /// Waits one second, then hands the final score and star count to the base class's result
        /// panel.
        /// </summary>
        private IEnumerator DoShowResult(int score, int star)
        {
            yield return new WaitForSeconds(1f);

            ShowResultPanel(score, star);
        }

        #endregion Listeners

        #region ViewControllers

        private void SetAnswerButtonAction(Button button, int choosenIndex)
        {
            // Existing listeners are removed first, so calling this again on the same button does
            // not stack extra handlers.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() =>
            {
                ChooseAnswer(choosenIndex);
            });
        }

        private void SetSwitchButtonAction()
        {
            _switchButton.onClick.AddListener(() =>
            {
                ChangeLanguage();
            });
        }

        private void SetSoundButtonAction()
        {
            _soundButton.onClick.AddListener(() =>
            {
                PlayBacaan();
            });
        }

        /// <summary>
        /// All buttons are disabled before the coroutine starts, so further clicks are ignored
        /// until PlayAnimation re-enables them.
        /// </summary>
        private void ChooseAnswer(int choosenIndex)
        {
            SetAnswerButtonActive(false);
            StartCoroutine(PlayAnimation(choosenIndex));
        }

        /// <summary>
        /// Flips between the Latin and Arabic views by swapping their scales between _show and
        /// zero, and resets both description scroll positions.
        /// </summary>
        private void ChangeLanguage()
        {

            _descriptionTextHolder.rectTransform.anchoredPosition = new Vector2(0f, 0f);
            _descriptionImageHolder.rectTransform.anchoredPosition = new Vector2(0, 0);

            if (_isLatinShown)
            {
                _arabicHolder.transform.localScale = _show;
                _latinHolder.transform.localScale = _hide;
                _isLatinShown = false;
            }
            else
            {
                _arabicHolder.transform.localScale = _hide;
                _latinHolder.transform.localScale = _show;
                _isLatinShown = true;
            }
        }

        /// <summary>
        /// Acts as a toggle. If nothing is playing, it starts the recitation of the entry on screen
        /// (index _currentQuestion - 1); otherwise it stops the current one.
        /// </summary>
        private void PlayBacaan()
        {
            if (_soundBacaan == null || !_soundBacaan.isPlaying)
                _soundBacaan = Singleton<AudioManager>.Instance.PlaySFX(_gerakanShalats[_currentQuestion - 1].BunyiBacaan, false);
            else
            {
                _soundBacaan.Stop();
            }
        }

        #endregion ViewControllers

    }
}
