/*
 * Runs a timed quiz in which each question shows one text prompt and several picture answers, and
 * the player taps the picture marked as the answer. OnStart loads the level's background and
 * questions, wires each answer button to its own index and fills in the first question. The round
 * timer starts in OnCountDownCompleted. Each tap runs PlayChoiceAnim, which pauses the timer,
 * scores and animates the choice, and then loads the next question or calls EndGame. Either the
 * last answer or the timer callback ends in ShowResult, and the _isResultShown flag makes sure it
 * is started only once.
 */
using GARRETRA.Utility;
using System.Collections;
using UnityEngine.UI;
using UnityEngine;
using com.kleberswf.lib.core;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace GARRETRA.MiniGame.BenarSalah
{
    [RequireComponent(typeof(NormalScoringSystem))]
    [RequireComponent(typeof(Timer))]
    public class GameManager : BaseGameManager
    {
        [SerializeField]
        [Header("Star Tracker")]
        private UIStarTracker _starTracker;

        [Header("Game Data")]
        [SerializeField] private LevelConfiguration _defaultConfiguration;
        /// <summary>
        /// Round length in seconds. OnStart passes it to the Timer, and the label shows it
        /// truncated to whole seconds.
        /// </summary>
        [SerializeField] private float _duration;
        /// <summary>
        /// How many questions must be answered before the game ends. OnStart lowers it to the
        /// number of configured questions when fewer exist.
        /// </summary>
        [SerializeField] private int _questionCount;

        /// <summary>
        /// Points for each correct answer. MaxScore is this times _questionCount, so answering
        /// every question correctly fills the star slider.
        /// </summary>
        [Header("Scoring")]
        [SerializeField] private int _scoreOnCorrect;

        [SerializeField]
        [Header("Game Holders")]
        private Image _backgroundHolder;
        [SerializeField] private Image _questionHolder;
        [SerializeField] private Text _questionText;
        [SerializeField] private AnswerHolder[] _answerHolder;
        [SerializeField] private Image _tutorialHolder;

        [SerializeField]
        [Header("Timer")]
        private Image _UITimerHolder;
        [SerializeField] private Text _UITimer;

        [SerializeField]
        [Header("Visual Effects")]
        private ParticleSystem _rightFX;
        [SerializeField] private ParticleSystem _wrongFX;

        [SerializeField]
        [Header("Sound FX")]
        private AudioDetail _rightSFX;
        [SerializeField] private AudioDetail _wrongSFX;
        [SerializeField] private AudioDetail _timeUpSFX;

        /// <summary>
        /// Animator names. PAUSE_TIMER and RESUME_TIMER are played as states through Play, and the
        /// others are set as triggers, so each must match the animator controllers exactly.
        /// </summary>
        private const string PAUSE_TIMER = "Timer_Paused";
        private const string RESUME_TIMER = "Timer_Resumed";
        private const string HIDE = "Hide";
        private const string SHOW = "Show";
        private const string START = "Start";
        
        private NormalScoringSystem _scoringSystem;
        private Timer _timer;

        private Question[] _questions;
        private Question[] _shuffledQuestions;
        private string _defaultQuestionText;

        /// <summary>
        /// Position of the correct answer after GenerateQuestion shuffles the answers.
        /// PlayChoiceAnim compares it with the index of the holder that was clicked.
        /// </summary>
        private int _currentAnswerIndex;
        private int _currentQuestion;

        /// <summary>
        /// Time left until the next warning tick. It starts at 1, so the first tick plays one
        /// second after the timer reaches 11.
        /// </summary>
        private float _secondsCounter = 1.0f;

        /// <summary>
        /// Set only by StopGame when the countdown runs out. Update reacts to it on the next frame.
        /// </summary>
        private bool _isTimeUp;
        /// <summary>
        /// Set at the start of ShowResult, so Update starts that coroutine at most once.
        /// </summary>
        private bool _isResultShown;

        protected override void Awake()
        {
            base.Awake();
            // A UI Image with no sprite draws as a solid rectangle, so making the colour clear
            // hides an empty tutorial slot.
            if (_tutorialHolder.sprite == null)
            {
                _tutorialHolder.color = Color.clear;
            }
            _scoringSystem = GetComponent<NormalScoringSystem>();
            _timer = GetComponent<Timer>();
            _isTimeUp = false;
            _isResultShown = false;
        }

        protected override void OnStart()
        {
            // If the shared level configuration is missing or of another type, the cast gives null
            // and the inspector default is used instead.
            LevelConfiguration configuration = GameData.Instance.LevelConfiguration as LevelConfiguration;
            if (configuration == null)
            {
                configuration = _defaultConfiguration;
            }

            _backgroundHolder.sprite = configuration.Background;

            _questions = configuration.Questions;
            _defaultQuestionText = configuration.DefaultQuestionText;

            _currentQuestion = 0;

            _shuffledQuestions = _questions.Shuffle();

            _timer.SetDuration(_duration);
            // The callback only sets a flag and zeroes the label. The result is started later from
            // Update.
            _timer.OnCountDownComplete = StopGame;
            _UITimer.text = "" + (int)_duration;

            // Each button gets a listener bound to its own holder index, which becomes chosenIdx
            // in ChooseAnswer.
            for (int i = 0; i < _answerHolder.Length; i++)
            {
                SetAnswerButtonAction(_answerHolder[i].AnswerButton, i);
            }

            GenerateQuestion();

            // For example, 5 configured questions with _questionCount 10 gives a count of 5, and
            // with 10 points each MaxScore becomes 50.
            if (_questions.Length < _questionCount)
            {
                _questionCount = _questions.Length;
            }
            _scoringSystem.MaxScore = _scoreOnCorrect * _questionCount;
            _starTracker.InitView(_scoringSystem);
        }

        protected override void Update()
        {
            base.Update();
            if (_timer.IsActive)
            {
                // The display truncates the time, so 10.7 seconds shows as 10.
                _UITimer.text = "" + (int)_timer.GetCurrentTimer();
                // In the last 11 seconds a tick sound plays once a second, and twice a second once
                // 4 seconds or less remain.
                if (_timer.GetCurrentTimer() <= 11)
                {
                    _secondsCounter -= Time.deltaTime;
                    if (_secondsCounter < 0)
                    {
                        AudioManager.Instance.PlaySFX(_timeUpSFX,false);

                        if (_timer.GetCurrentTimer() > 4)
                        {
                            _secondsCounter = 1.0f;
                        }
                        else
                        {
                            _secondsCounter = 0.5f;
                        }
                    }
                }
            }

            if (_isTimeUp && !_isResultShown)
            {
                StartCoroutine(ShowResult());
            }
        }

        /// <summary>
        /// The timer starts only here, after the base countdown finishes, and at the same time the
        /// prompt and answers animate in.
        /// </summary>
        protected override void OnCountDownCompleted()
        {
            _timer.StartTimer();
            _questionText.GetComponent<Animator>().SetTrigger(START);
            for (int i = 0; i < _answerHolder.Length; i++)
            {
                _answerHolder[i].ImageAnim.SetTrigger(SHOW);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _starTracker = null;
            _defaultConfiguration = null;
            _backgroundHolder = null;
            _questionHolder = null;
            _questionText = null;
            _answerHolder = null;
            _tutorialHolder = null;
            _UITimerHolder = null;
            _UITimer = null;
            _rightFX = null;
            _wrongFX = null;
            _rightSFX = null;
            _wrongSFX = null;
            _timeUpSFX = null;
            _scoringSystem = null;
            _timer = null;
            _questions = null;
            _shuffledQuestions = null;
        }

        /// <summary>
        /// Reads _questions in configuration order at _currentQuestion and shuffles that question's
        /// answers. It records where the correct one landed and then fills the holders.
        /// </summary>
        private void GenerateQuestion()
        {
            var currAnswers = _questions[_currentQuestion].Answers;
            currAnswers = currAnswers.Shuffle();

            for (int i = 0; i < currAnswers.Length; i++)
            {
                if (currAnswers[i].IsAnswer)
                {
                    _currentAnswerIndex = i;
                    break;
                }
            }

            // Holder i shows shuffled answer i, so there must be at least as many holders as the
            // question has answers. This step also restores the interactable state that
            // PlayChoiceAnim cleared.
            for (int i = 0; i < currAnswers.Length; i++)
            {
                _answerHolder[i].SetAnswerSprite(currAnswers[i].AnswerSprite);
                _answerHolder[i].AnswerButton.interactable = true;
            }

            // A question with empty text falls back to the level's default prompt.
            if (string.IsNullOrEmpty(_questions[_currentQuestion].QuestionText))
            {
                _questionText.text = _defaultQuestionText;
            }
            else
            {
                _questionText.text = _questions[_currentQuestion].QuestionText;
            }
        }

        private void ChooseAnswer(int chosenIdx)
        {
            // Disabling the buttons before the coroutine starts keeps a second tap from scoring
            // while the animations play.
            SetAnswerButtonActive(false);
            StartCoroutine(PlayChoiceAnim(chosenIdx));
        }

        /// <summary>
        /// Ordering matters here. The timer pauses first, then the result plays, the UI hides, and
        /// after 1 second the game either ends or loads the next question while it is hidden. The
        /// game shows that question after 0.5 seconds and accepts input and resumes the timer only
        /// after another 0.5 seconds.
        /// </summary>
        private IEnumerator PlayChoiceAnim(int chosenIdx)
        {
            _timer.StopTimer();
            _UITimerHolder.GetComponent<Animator>().Play(PAUSE_TIMER);

            if (_currentAnswerIndex == chosenIdx)
            {
                _scoringSystem.AddScore(_scoreOnCorrect);
                // The slider takes the fraction of the maximum, for example a score of 20 out of
                // 50 gives 0.4.
                _starTracker.UpdateSlider((float)_scoringSystem.Score / (float)_scoringSystem.MaxScore);

                AudioManager.Instance.PlaySFX(_rightSFX,false);

                _answerHolder[chosenIdx].ImageAnim.SetTrigger("Correct");
                Instantiate(_rightFX, Vector3.zero, Quaternion.identity);
            }
            else
            {
                AudioManager.Instance.PlaySFX(_wrongSFX,false);

                _answerHolder[chosenIdx].ImageAnim.SetTrigger("Wrong");
                Instantiate(_wrongFX, Vector3.zero, Quaternion.identity);
            }

            // Locks every holder, not just the chosen one, until GenerateQuestion sets them
            // interactable again.
            foreach (AnswerHolder holderVar in _answerHolder)
            {
                holderVar.AnswerButton.interactable = false;
            }

            _questionText.GetComponent<Animator>().SetTrigger(HIDE);
            for (int i = 0; i < _answerHolder.Length; i++)
            {
                _answerHolder[i].ImageAnim.SetTrigger(HIDE);
            }

            yield return new WaitForSeconds(1f);
            _currentQuestion++;

            if (_currentQuestion >= _questionCount)
            {
                SetAnswerButtonActive(false);
                // Invoke looks the method up by its name string, so renaming EndGame breaks this
                // call without a compile error.
                Invoke("EndGame", 1f);
            }
            else
            {
                // The next question is filled in while the holders are hidden, so the swap is not
                // seen.
                GenerateQuestion();

                yield return new WaitForSeconds(0.5f);
                _questionText.GetComponent<Animator>().SetTrigger(SHOW);
                for (int i = 0; i < _answerHolder.Length; i++)
                {
                    _answerHolder[i].ImageAnim.SetTrigger(SHOW);
                }

                yield return new WaitForSeconds(0.5f);
                SetAnswerButtonActive(true);

                _timer.ResumeTimer();
                _UITimerHolder.GetComponent<Animator>().Play(RESUME_TIMER);
            }
        }

        public void Pause()
        {
            OnPaused();
        }

        /// <summary>
        /// This toggles the Button component's enabled flag, which is separate from the
        /// interactable flag that GenerateQuestion and PlayChoiceAnim use. A button accepts clicks
        /// only when both are on.
        /// </summary>
        private void SetAnswerButtonActive(bool active)
        {
            foreach (AnswerHolder holderVar in _answerHolder)
            {
                holderVar.AnswerButton.enabled = active;
            }
        }

        private void SetAnswerButtonAction(Button button, int chosenIdx)
        {
            // Clearing existing listeners first means that wiring the same button again does not
            // make one click count twice.
            button.onClick.RemoveAllListeners();
            // The lambda captures the chosenIdx parameter, so each button keeps the index it was
            // wired with.
            button.onClick.AddListener(delegate{
                ChooseAnswer(chosenIdx);
            });
        }

        private void StopGame()
        {
            _UITimer.text = "0";
            _isTimeUp = true;
        }

        private void EndGame()
        {
            _timer.StopTimer();
            StartCoroutine(ShowResult());
        }

        private IEnumerator ShowResult()
        {
            AudioManager.Instance.StopSFX(_timeUpSFX);

            // The flag is set before the first yield. StartCoroutine runs the coroutine up to that
            // point immediately, so Update never starts a second copy.
            _isResultShown = true;
            // When time runs out the panel appears after one frame. After the last answer it waits
            // one more second, on top of the one-second Invoke delay, so the final effects can
            // finish.
            if (_isTimeUp)
            {
                yield return null;
            }
            else
            {
                yield return new WaitForSeconds(1f);
            }
            ShowResultPanel(_scoringSystem.GetResultScore(), _scoringSystem.GetStar());
        }
    }
}
