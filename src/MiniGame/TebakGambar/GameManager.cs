/*
 * Runs a picture-guessing game. OnStart loads a level configuration, shuffles its questions into a
 * pool for this game and wires each answer button to its slot index. GenerateAnswerList then fills
 * the buttons with the correct picture plus distractors that have distinct names. A click disables
 * every button and starts PlayChoiceAnimation, which stops the timer and scores the choice. It
 * then moves to the next round, lets the player try again, or ends the game. EndGame runs after
 * the last correct answer or when the timer runs out. GenerateAnswerList writes the round index,
 * answer list and correct-answer index, and PlayChoiceAnimation reads them.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

using com.kleberswf.lib.core;
using DG.Tweening;
using UnityEngine.Events;
using GARRETRA.Utility;

namespace GARRETRA.MiniGame.TebakGambar
{
    public class GameManager : BaseGameManager
    {
        #region Fields
        // Minigame UI
        [SerializeField] [Header("Minigame UI")]
        private UIStarTracker _starTracker;

        // Answer Holder
        [SerializeField] [Header("Answer Holder")]
        private AnswerHolder[] _answerHolders;
        [SerializeField] private Sprite _correctStatus;
        [SerializeField] private Sprite _wrongStatus;
        [SerializeField] private Text _currentQuestionStatus;

        // Question
        [SerializeField] [Header("Question")]
        private QuestionHolder _questionHolder;
        [SerializeField] private Image _silhouetteImage;
        [SerializeField] private Image _clearImage;
        [SerializeField] private Image _spriteHolder;

        // Background
        [Header("Background")]
        [SerializeField] private Image _background;

        // Sound FX
        [SerializeField] [Header("Sound FX")]
        private AudioDetail _rightSFX;
        [SerializeField] private AudioDetail _wrongSFX;
        [SerializeField] private AudioDetail _timeUpSFX;

        // Visual Effects
        [SerializeField] [Header("Visual Effects")]
        private ParticleSystem _revealFX;
        [SerializeField] private ParticleSystem _rightFX;
        [SerializeField] private ParticleSystem _wrongFX;

        // Timer
        [SerializeField] [Header("Timer")]
        private Image _UITimerHolder;
        [SerializeField] private Text _UITimer;

        // Level Configuration
        [SerializeField] [Header("Level Configuration")]
        private LevelConfiguration _defaultConfiguration;

        /// <summary>
        /// Both are fetched in Awake from this same GameObject, so those components must sit beside
        /// the manager.
        /// </summary>
        private TebakGambarScoringSystem _scoringSystem;
        private Timer _timer;

        // Generator fields
        private Question[] _questions;
        /// <summary>
        /// The pool for this game, holding the first QuestionCount shuffled questions. Its length
        /// sets the number of rounds and supplies the distractors.
        /// </summary>
        private Question[] _questionsTemp;
        private Question[] _shuffledQuestions;
        /// <summary>
        /// Has one entry per answer holder, so entry i is always drawn on holder i and clicks are
        /// matched by that index.
        /// </summary>
        private Question[] _answerList;

        // Sprites
        private Sprite _spriteIdle;
        private Sprite _spriteWrong;
        private Sprite _spriteRight;

        // Question fields
        private float _duration;
        private int _currentQuestion;
        /// <summary>
        /// Slot of the correct answer after the answer list is shuffled. PlayChoiceAnimation
        /// compares the clicked index against it.
        /// </summary>
        private int _currentAnswerIndex;
        private int _answerListCount;
        /// <summary>
        /// Counts wrong clicks in the current round. The count is handed to the scoring system on
        /// the correct click, then zeroed.
        /// </summary>
        private int _wrongChoiceCounter;

        // Misc
        private bool _transitionComplete;

        // Bubble Text
        [SerializeField] private string _questioningBubble = "Hmm... Benda apa ya ini?";
        [SerializeField] private string _wrongBubble = "Eh, sepertinya ini bukan";
        [SerializeField] private string _rightBubble = "Yeiy! Benar, ini adalah";
        [SerializeField] private string _endBubble = "Kuis selesai";

        // Others
        private float _secondsCounter = 1f;
        /// <summary>
        /// Lets the first round skip resetting the holders' status marks, since no previous choice
        /// has set them.
        /// </summary>
        private bool _isFirstQuestion = true;
        #endregion Fields

        #region Minigame Controls
        #region Setup
        protected override void Awake()
        {
            base.Awake();

            // GetComponent only searches this GameObject, so a missing scoring system or timer
            // leaves the field null.
            _scoringSystem = GetComponent<TebakGambarScoringSystem>();
            _timer = GetComponent<Timer>();
        }

        protected override void OnStart()
        {
            // The `as` cast yields null both when no configuration is stored and when the stored
            // one is another type; either case uses the inspector default.
            LevelConfiguration configuration = GameData.Instance.LevelConfiguration as LevelConfiguration;
            if (configuration == null)
            {
                configuration = _defaultConfiguration;
            }

            // Set game level content
            _background.sprite = configuration.Background;
            _questions = configuration.Questions;
            _spriteIdle = configuration.IdleSprite;
            _spriteWrong = configuration.WrongSprite;
            _spriteRight = configuration.RightSprite;
            _duration = configuration.Duration;

            // Set internal values
            _currentQuestion = 0;
            // The answer list is sized to the holder count, so a level with four holders shows
            // four options per round.
            _answerListCount = _answerHolders.Length;
            _answerList = new Question[_answerListCount];
            _shuffledQuestions = ItemGenerator.Shuffle(_questions);
            _questionsTemp = new Question[configuration.QuestionCount];
            // Array.Copy throws if QuestionCount exceeds the number of configured questions, so
            // the level must provide at least that many.
            Array.Copy(_shuffledQuestions, _questionsTemp, configuration.QuestionCount);

            // Set game visual
            _questionHolder.SetQuestionText(_questioningBubble);
            _spriteHolder.sprite = _spriteIdle;
            // The first picture is the first round's answer, as GenerateAnswerList reads it.
            _silhouetteImage.sprite = _questions[0].Silhouette;
            _clearImage.sprite = _questions[0].ObjectImage;

            // Set game logics
            _scoringSystem.SetMaxScore(configuration.QuestionCount, _answerListCount);
            _timer.SetDuration(_duration);
            // Running out of time ends the game through the same EndGame path as finishing the
            // last question.
            _timer.OnCountDownComplete = EndGame;
            _UITimer.text = $"{_duration}";

            // Setup game buttons
            for (int i = 0; i < _answerHolders.Length; i++)
            {
                // The index is passed as a parameter, so each click handler keeps its own slot
                // number instead of sharing the loop variable.
                SetAnswerButtonAction(_answerHolders[i].AnswerButton, i);
            }

            // The first round must exist before the star tracker reads the scoring system.
            GenerateAnswerList();
            _starTracker.InitView(_scoringSystem);
        }
        #endregion Setup

        protected override void Update()
        {
            base.Update();

            if (_timer.IsActive)
            {
                _UITimer.text = $"{(int)_timer.GetCurrentTimer()}";
                // Below 11 seconds a warning sound ticks. For example, it plays about once a
                // second from 10 down to 4, then every half second until zero.
                if (_timer.GetCurrentTimer() <= 11f)
                {
                    _secondsCounter -= Time.deltaTime;
                    if (_secondsCounter < 0f)
                    {
                        AudioManager.Instance.PlaySFX(_timeUpSFX, false);

                        // The interval is chosen after each tick: above 4 seconds left the next
                        // tick is one second away, otherwise half a second.
                        if (_timer.GetCurrentTimer() > 4f)
                        {
                            _secondsCounter = 1f;
                        }
                        else
                        {
                            _secondsCounter = 0.5f;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The game timer only starts once the base class reports its countdown finished, so no
        /// time runs out before play begins.
        /// </summary>
        protected override void OnCountDownCompleted()
        {
            _timer.StartTimer();
        }

        /// <summary>
        /// Drops the manager's references to scene objects, assets and arrays when it is destroyed.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            _starTracker = null;

            _answerHolders = null;
            _correctStatus = null;
            _wrongStatus = null;
            _currentQuestionStatus = null;

            _questionHolder = null;
            _silhouetteImage = null;
            _clearImage = null;
            _spriteHolder = null;

            _background = null;

            _rightSFX = null;
            _wrongSFX = null;
            _timeUpSFX = null;

            _revealFX = null;
            _rightFX = null;
            _wrongFX = null;

            _UITimerHolder = null;
            _UITimer = null;

            _defaultConfiguration = null;

            _scoringSystem = null;
            _timer = null;

            _questions = null;
            _questionsTemp = null;
            _shuffledQuestions = null;
            _answerList = null;

            _spriteIdle = null;
            _spriteWrong = null;
            _spriteRight = null;
        }
        #endregion Minigame Controls

        #region Mechanics
        // Generate possible answer and the right answer
        private void GenerateAnswerList()
        {
            // Distractors come from this game's pool in a fresh random order each round. The
            // correct entry is read from the configured question list at the round index.
            Question[] shuffle = ItemGenerator.Shuffle(_questionsTemp);
            Question correctQuestion = _questions[_currentQuestion];

            // Reset answer list
            for (int i = 0; i < _answerList.Length; i++)
            {
                // Clearing every slot keeps entries from the previous round out of slots this
                // round does not refill.
                _answerList[i] = null;
            }

            // First item is the correct one
            _answerList[0] = correctQuestion;
            _currentAnswerIndex = 0;

            // Slot 0 already holds the correct answer, so distractors fill from slot 1. The loop
            // stops once every slot is filled or the pool is exhausted.
            int answerIndex = 1;
            for (int i = 0; i < shuffle.Length; i++)
            {
                if (answerIndex >= _answerList.Length)
                {
                    break;
                }

                // Check if current selection is already added to the answer list
                bool alreadyAdded = false;

                Question currentQuestion = shuffle[i];
                for (int j = 0; j < answerIndex; j++)
                {
                    // Options are treated as duplicates by name alone. For example, with holders
                    // [C, D] and C shuffled up next, C is skipped. Unnamed questions all read
                    // "Untitled", so they count as one.
                    if (_answerList[j].ObjectName == currentQuestion.ObjectName)
                    {
                        alreadyAdded = true;
                        break;
                    }
                }

                if (!alreadyAdded)
                {
                    _answerList[answerIndex] = currentQuestion;
                    answerIndex++;
                }
            }

            // Shuffle the answer list so the correct answer won't always be in the forefront
            _answerList = ItemGenerator.Shuffle(_answerList);
            // After shuffle, take note of the correct answer
            for (int i = 0; i < _answerList.Length; i++)
            {
                // The correct answer is found again by name, because the shuffle moves it to an
                // unknown slot.
                if (_answerList[i].ObjectName == correctQuestion.ObjectName)
                {
                    _currentAnswerIndex = i;
                    break;
                }
            }

            // Update button
            for (int i = 0; i < _answerList.Length; i++)
            {
                // Each holder gets the picture and name from its matching slot. Every button is
                // made interactable again, undoing any wrong-answer lockout from the previous
                // round.
                _answerHolders[i].SetAnswerButton(_answerList[i].ObjectImage, _answerList[i].ObjectName);
                if (!_isFirstQuestion)
                {
                    _answerHolders[i].ResetStatus();
                }
                _answerHolders[i].AnswerButton.interactable = true;
            }

            if (_isFirstQuestion)
            {
                _isFirstQuestion = false;
            }

            // Shows progress as the one-based round over the pool size, for example "1/5" on the
            // first round of five.
            _currentQuestionStatus.text = $"{_currentQuestion + 1}/{_questionsTemp.Length}";
        }

        private IEnumerator PlayChoiceAnimation(int chosenIndex)
        {
            // The timer is stopped for the feedback, so the animations do not use up playing time.
            // Both branches resume it afterwards, except when the game ends.
            _timer.StopTimer();
            _UITimerHolder.GetComponent<Animator>().Play("Timer_Paused");

            // Answer is correct
            if (_currentAnswerIndex == chosenIndex)
            {
                // The number of wrong tries in this round is passed to the scoring system before
                // being cleared below.
                _scoringSystem.CorrectMove(_wrongChoiceCounter);
                // The float casts avoid integer division. A score of 3 out of 10 fills the slider
                // to 0.3 rather than 0.
                _starTracker.UpdateSlider((float)_scoringSystem.Score / (float)_scoringSystem.MaxScore);

                _wrongChoiceCounter = 0;

                AudioManager.Instance.PlaySFX(_rightSFX, false);

                Instantiate(_rightFX, _answerHolders[chosenIndex].transform.position, Quaternion.identity);

                foreach (AnswerHolder answerHolder in _answerHolders)
                {
                    // Locks every option so no further click can count for a round that is already
                    // solved.
                    answerHolder.AnswerButton.interactable = false;
                }

                _questionHolder.SetQuestionText($"{_rightBubble} {_answerList[chosenIndex].ObjectName}");
                _answerHolders[chosenIndex].ChangeStatus(_correctStatus, true);

                // Making the silhouette fully transparent lets the clear picture behind it show
                // during the reveal.
                _silhouetteImage.color = new Color(1f, 1f, 1f, 0f);

                _spriteHolder.transform.DOPunchPosition(Vector3.up, 0.1f, 0, 0f);
                _spriteHolder.sprite = _spriteRight;

                Instantiate(_revealFX, _silhouetteImage.transform.position, Quaternion.identity);
                _silhouetteImage.GetComponent<Animator>().Play("QuestionImage_Reveal", -1, 0f);
                _clearImage.GetComponent<Animator>().Play("QuestionImage_Reveal", -1, 0f);

                yield return new WaitForSeconds(1f);

                _currentQuestion++;

                // The round index has already moved on, so equality with the pool size means the
                // last question was just answered.
                if (_currentQuestion == _questionsTemp.Length)
                {
                    SetAnswerButtonActive(false);
                    SetAnswerHolderActive(false);

                    _questionHolder.SetQuestionText($"{_endBubble}!");
                    _spriteHolder.transform.DOPunchPosition(Vector3.up, 0.1f, 0, 0f);

                    // Invoke finds the method by its name string, so renaming EndGame would stop
                    // it being called here.
                    Invoke("EndGame", 1f);
                }
                else
                {
                    _silhouetteImage.GetComponent<Animator>().Play("QuestionImage_Hide", -1, 0f);
                    _clearImage.GetComponent<Animator>().Play("QuestionImage_Hide", -1, 0f);
                    SetAnswerHolderActive(false);

                    // The next round's options are built while the question images are hidden. The
                    // new pictures are then swapped in after half a second, and shown after
                    // another half second.
                    GenerateAnswerList();

                    yield return new WaitForSeconds(0.5f);

                    _silhouetteImage.sprite = _questions[_currentQuestion].Silhouette;
                    _clearImage.sprite = _questions[_currentQuestion].ObjectImage;
                    // Restores the silhouette's opacity that the reveal set to zero, so the new
                    // question starts hidden again.
                    _silhouetteImage.color = new Color(1f, 1f, 1f, 1f);

                    yield return new WaitForSeconds(0.5f);

                    _silhouetteImage.GetComponent<Animator>().Play("QuestionImage_Show", -1, 0f);
                    _clearImage.GetComponent<Animator>().Play("QuestionImage_Show", -1, 0f);
                    // Undoes the button lock set in ChooseAnswer.
                    SetAnswerButtonActive(true);
                    SetAnswerHolderActive(true);

                    _questionHolder.SetQuestionText(_questioningBubble);
                    _spriteHolder.transform.DOPunchPosition(Vector3.up, 0.1f, 0, 0f);
                    _spriteHolder.sprite = _spriteIdle;

                    _timer.ResumeTimer();
                    _UITimerHolder.GetComponent<Animator>().Play("Timer_Resumed");
                }
            }
            else // Answer is wrong
            {
                // The wrongly chosen button stays non-interactable for the rest of the round.
                // Re-enabling the other buttons later does not make it clickable again.
                _answerHolders[chosenIndex].ChangeStatus(_wrongStatus, false);
                _answerHolders[chosenIndex].AnswerButton.interactable = false;
                SetAnswerHolderActive(false);

                _wrongChoiceCounter++;
                AudioManager.Instance.PlaySFX(_wrongSFX, false);

                Instantiate(_wrongFX, _answerHolders[chosenIndex].transform.position, Quaternion.identity);

                _questionHolder.SetQuestionText($"{_wrongBubble} {_answerList[chosenIndex].ObjectName.ToLower()}");
                _spriteHolder.transform.DOPunchPosition(Vector3.up, 0.1f, 0, 0f);
                _spriteHolder.sprite = _spriteWrong;

                // The wrong-answer message and sprite stay up for 1.5 seconds before the idle
                // state returns.
                yield return new WaitForSeconds(1.5f);

                _spriteHolder.transform.DOPunchPosition(Vector3.up, 0.1f, 0, 0f);
                _questionHolder.SetQuestionText(_questioningBubble);
                _spriteHolder.sprite = _spriteIdle;
                SetAnswerButtonActive(true);
                SetAnswerHolderActive(true);

                _timer.ResumeTimer();
                _UITimerHolder.GetComponent<Animator>().Play("Timer_Resumed");
            }
        }

        private void EndGame()
        {
            // Runs both on time-up and after the last answer. Stopping the time-up sound cuts off
            // any warning tick still playing.
            _timer.StopTimer();

            AudioManager.Instance.StopSFX(_timeUpSFX);
            StartCoroutine(ShowResult(_scoringSystem.GetResultScore(), _scoringSystem.GetStar()));
        }

        private IEnumerator ShowResult(int score, int star)
        {
            // Waits one second, so the last feedback can be seen before the result panel covers
            // it.
            yield return new WaitForSeconds(1f);
            ShowResultPanel(score, star);
        }

        private IEnumerator ResumeTimer()
        {
            _timer.ResumeTimer();
            yield return null;
        }

        public void TogglePause()
        {
            AudioManager.Instance.PlaySFX("select", false);

            // The pause flag belongs to the base class, so this only chooses between its pause and
            // resume handlers.
            if (_isGamePaused)
            {
                OnResumed();
            }
            else
            {
                OnPaused();
            }
        }
        #endregion Mechanics

        #region Helper
        private void SetAnswerButtonActive(bool active)
        {
            foreach (AnswerHolder holder in _answerHolders)
            {
                // Toggles the Button component itself, separately from interactable. A button
                // locked by a wrong answer stays locked after this re-enables it.
                holder.AnswerButton.enabled = active;
            }
        }

        private void SetAnswerHolderActive(bool active)
        {
            foreach (AnswerHolder holder in _answerHolders)
            {
                if (active)
                {
                    holder.EnableAnswer();
                }
                else
                {
                    holder.DisableAnswer();
                }
            }
        }

        private void SetAnswerButtonAction(Button button, int chosenIndex)
        {
            // Clearing existing listeners first means a repeated setup does not stack duplicate
            // handlers on the same button.
            button.onClick.RemoveAllListeners();

            button.onClick.AddListener
            (
                () =>
                {
                    // Plays the click animation on the nearest Animator in the button's parents.
                    // It is added before the choice handler, so it is invoked first.
                    button.GetComponentInParent<Animator>().Play("Answer_Clicked");
                }
            );

            button.onClick.AddListener
            (
                () =>
                {
                    ChooseAnswer(chosenIndex);
                }
            );
        }

        private void ChooseAnswer(int chosenIndex)
        {
            // Every button is disabled before the coroutine starts, so a second click cannot begin
            // a parallel choice.
            SetAnswerButtonActive(false);
            StartCoroutine(PlayChoiceAnimation(chosenIndex));
        }
        #endregion Helper
    }
}
