/*
 * Runs a verse-guessing round: OnStart builds one question per QuestionData from the level asset,
 * binds each answer button to its slot index, and fills the slots through GenerateAnswerList.
 * OnCountDownCompleted starts the timer. Update shows the remaining time as text and plays a
 * ticking sound near the end. A click goes through ChooseAnswer into the PlayChoiceAnimation
 * coroutine, which pauses the timer, scores the pick, and then moves to the next question or
 * reopens the remaining choices. EndGame runs when the timer expires or after the last question;
 * it stops the timer and shows the result panel one second later.
 */
using System;
using System.Collections;
using com.kleberswf.lib.core;
using GARRETRA.MiniGame.TebakGambar;
using GARRETRA.Utility;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.MiniGame.TebakAyat
{
    /// <summary>
    /// Both components are required so the GetComponent calls in Awake find a
    /// TebakGambarScoringSystem and a Timer on this same object.
    /// </summary>
    [RequireComponent(typeof(TebakGambarScoringSystem))]
    [RequireComponent(typeof(Timer))]
    public class GameManager : BaseGameManager
    {
        [SerializeField]
        [Header("Answer Holder")]
        private AnswerHolder[] _answerHolders;

        [Header("Question")]
        [SerializeField]
        private QuestionHolder _questionHolder;
        [SerializeField]
        private Image _spriteHolder;

        [SerializeField]
        [Header("Background")]
        private Image _background;

        [SerializeField]
        [Header("Sound FX")]
        private AudioDetail _rightSFX;
        [SerializeField]
        private AudioDetail _wrongSFX;
        [SerializeField]
        private AudioDetail _timeUpSFX;

        [SerializeField]
        [Header("Visual Effects")]
        private ParticleSystem _rightFX;

        [SerializeField]
        [Header("Timer")]
        private Image _UITimerHolder;
        [SerializeField]
        private Text _UITimer;

        [SerializeField]
        [Header("Level Configuration")]
        private LevelConfiguration _defaultConfiguration;

        private TebakGambarScoringSystem _scoringSystem;
        private Timer _timer;

        /// <summary>
        /// Level data; each entry yields one question, so its length sets how many questions a
        /// round has.
        /// </summary>
        private QuestionData[] _questionDatas;
        /// <summary>
        /// One chosen Ayat per QuestionData, in question order; _currentQuestion indexes into this
        /// array.
        /// </summary>
        private Ayat[] _questions;
        /// <summary>
        /// Copy of _questions that is passed to Shuffle as the pool of distractors, so the array
        /// _currentQuestion walks is not the one handed to Shuffle.
        /// </summary>
        private Ayat[] _questionsTemp;
        /// <summary>
        /// Ayats currently on screen, one per answer holder, with the same indexes as
        /// _answerHolders.
        /// </summary>
        private Ayat[] _answerList;

        private Sprite _spriteIdle;
        private Sprite _spriteWrong;
        private Sprite _spriteRight;

        private float _duration;

        /// <summary>
        /// Time left until the next time-up tick once the timer is at or below 11 seconds; see
        /// Update.
        /// </summary>
        private float _secondsCounter = 1f;

        private int _currentQuestion;
        /// <summary>
        /// Slot in _answerList that holds the correct Ayat after shuffling; it is compared with the
        /// clicked slot index.
        /// </summary>
        private int _currentAnswerIndex;
        private int _answerListCount;
        /// <summary>
        /// Count of wrong picks on the current question; passed to CorrectMove on the right pick,
        /// then reset to zero.
        /// </summary>
        private int _wrongChoiceCounter;

        private bool _transitionComplete;
        private bool _isVoicePlaying;
        private bool _isFirstQuestion = true;

        private AudioSource _currentVoice;

        protected override void Awake()
        {
            base.Awake();

            _scoringSystem = GetComponent<TebakGambarScoringSystem>();
            _timer = GetComponent<Timer>();
        }

        protected override void OnStart()
        {
            // The as cast yields null when GameData holds no configuration or one of another type,
            // and then the inspector default is used.
            var config = GameData.Instance.LevelConfiguration as LevelConfiguration;

            if (config == null)
            {
                config = _defaultConfiguration;
            }

            _background.sprite = config.Background;
            _questionDatas = config.Ayats;
            _spriteIdle = config.IdleSprite;
            _spriteWrong = config.WrongSprite;
            _spriteRight = config.CorrectSprite;
            _duration = config.Duration;
            _currentQuestion = 0;

            // The number of choices per question equals the number of answer holders in the scene.
            _answerListCount = _answerHolders.Length;
            _answerList = new Ayat[_answerListCount];

            _questions = new Ayat[_questionDatas.Length];

            // For each QuestionData, one Ayat is picked at random and given that entry's full
            // verse image, full Latin text and voice, which the correct-answer path shows and
            // plays.
            for (int i = 0; i < _questions.Length; i++)
            {
                int questionIndex = UnityEngine.Random.Range(0, _questionDatas[i].AyatData.Length);
                Debug.Log(questionIndex);
                _questions[i] = _questionDatas[i].AyatData[questionIndex];
                _questions[i].ArabVoice = _questionDatas[i].AyatVoice;
                _questions[i].ArabFull = _questionDatas[i].AyatFull;
                _questions[i].LatinFull = _questionDatas[i].LatinFull;
            }

            _questionsTemp = new Ayat[_questions.Length];
            Array.Copy(_questions, _questionsTemp, _questions.Length);

            // QuestionHolder applies this on its next Update, not at once.
            _questionHolder.SetQuestion(_questions[0].Latin, _questions[0].Arab);
            _spriteHolder.sprite = _spriteIdle;

            _scoringSystem.SetMaxScore(_questions.Length, _answerListCount);
            _timer.SetDuration(_duration);
            // Running out of time ends the game the same way as finishing the last question.
            _timer.OnCountDownComplete = new UnityEngine.Events.UnityAction(EndGame);

            // Shows the full duration before the timer starts; Update takes over once the timer is
            // active.
            _UITimer.text = _duration + string.Empty;


            // Slot index i is bound once here; GenerateAnswerList refills the slots for each
            // question without rebinding the buttons.
            for (int i = 0; i < _answerHolders.Length; i++)
            {
                SetAnswerButtonAction(_answerHolders[i].AnswerButton, i);
            }

            GenerateAnswerList();
        }

        protected override void Update()
        {
            base.Update();

            if (_timer.IsActive)
            {
                // The cast truncates, so 9.7 seconds left shows as 9.
                _UITimer.text = (int)_timer.GetCurrentTimer() + string.Empty;

                // Ticking: _secondsCounter starts at 1, so the first tick sounds about one second
                // after the timer reaches 11. Ticks then repeat every second while more than 4
                // seconds remain, and every half second after that.
                if (_timer.GetCurrentTimer() <= 11f)
                {
                    _secondsCounter -= Time.deltaTime;
                    if (_secondsCounter < 0)
                    {
                        AudioManager.Instance.PlaySFX(_timeUpSFX, false);
                        if(_timer.GetCurrentTimer() > 4f)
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

        protected override void OnCountDownCompleted()
        {
            // The timer is started here, not in OnStart, which only sets its duration and
            // completion callback.
            _timer.StartTimer();

            for (int i = 0; i < _answerList.Length; i++)
            {
                _answerHolders[i].AnswerAnim.SetTrigger("Start");

                // The question holder's Start trigger is sent together with the last answer
                // holder's.
                if (i == _answerList.Length - 1)
                {
                    _questionHolder.GetComponent<Animator>().SetTrigger("Start");
                }
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            _answerHolders = null;
            _questionHolder = null;
            _spriteHolder = null;
            _background = null;
            _rightSFX = null;
            _wrongSFX = null;
            _timeUpSFX = null;
            _rightFX = null;
            _UITimerHolder = null;
            _UITimer = null;
            _defaultConfiguration = null;
            _scoringSystem = null;
            _timer = null;
            _questionDatas = null;
            _questions = null;
            _questionsTemp = null;
            _answerList = null;
            _spriteIdle = null;
            _spriteWrong = null;
            _spriteRight = null;
            _currentVoice = null;
        }

        /// <summary>
        /// Puts the current question's correct Ayat and distinct distractors into _answerList,
        /// shuffles the slots, records where the correct one lands, and pushes text and images to
        /// the holders. Distinctness is by AnswerLatin, so every slot can be filled only if the
        /// pool has at least as many distinct AnswerLatin values as there are holders.
        /// </summary>
        private void GenerateAnswerList()
        {
            Ayat[] shuffledItem = ItemGenerator.Shuffle<Ayat>(_questionsTemp);

            Ayat correctChoice = _questions[_currentQuestion];

            for (int i = 0; i < _answerList.Length; i++)
            {
                _answerList[i] = null;
            }

            _answerList[0] = correctChoice;
            _currentAnswerIndex = 0;

            // k is the next free slot. Example with four holders and correct answer B: from the
            // shuffled pool [A, B, C, D, E], A goes to slot 1, B is skipped as a repeat of the
            // answer, C and D follow, and the loop stops when k reaches 4.
            for (int i = 0, k = 1; i < shuffledItem.Length && k < _answerList.Length; i++)
            {
                bool deleteItem = false;
                Ayat currentItem = shuffledItem[i];
                // Checks only the slots filled so far, including the correct answer in slot 0, so
                // neither the answer nor an earlier distractor appears twice.
                for (int j = 0; j < k; j++)
                {
                    if (_answerList[j].AnswerLatin == currentItem.AnswerLatin)
                    {
                        deleteItem = true;
                        break;
                    }
                }

                if (!deleteItem)
                {
                    _answerList[k] = currentItem;
                    k++;
                }
            }

            _answerList = ItemGenerator.Shuffle<Ayat>(_answerList);

            // The correct slot is found by AnswerLatin, the same key used for distinctness, so no
            // distractor can match it.
            for (int i = 0; i < _answerList.Length; i++)
            {
                if (_answerList[i].AnswerLatin == correctChoice.AnswerLatin)
                {
                    _currentAnswerIndex = i;
                    break;
                }
            }

            for (int i = 0; i < _answerList.Length; i++)
            {
                _answerHolders[i].AnswerArab.sprite = _answerList[i].AnswerArab;
                _answerHolders[i].AnswerLatin.text = _answerList[i].AnswerLatin;
                // Interactable is reset here because a wrong pick turns it off for the rest of
                // that question.
                _answerHolders[i].AnswerButton.interactable = true;
            }
        }

        /// <summary>
        /// Handles one click. The timer is paused for the whole sequence, so feedback and
        /// recitation time do not count against the round.
        /// </summary>
        private IEnumerator PlayChoiceAnimation(int chosenIndex)
        {
            _timer.StopTimer();

            if (_currentAnswerIndex == chosenIndex)
            {
                // Scoring receives how many wrong picks came before this correct one.
                _scoringSystem.CorrectMove(_wrongChoiceCounter);
                _wrongChoiceCounter = 0;

                AudioManager.Instance.PlaySFX(_rightSFX, false);
                Instantiate(_rightFX, _answerHolders[chosenIndex].transform.position, Quaternion.identity);

                // Every holder is made non-interactable during the correct-answer sequence;
                // GenerateAnswerList turns them back on for the next question.
                foreach (AnswerHolder answer in _answerHolders)
                {
                    answer.AnswerButton.interactable = false;
                }

                _answerHolders[chosenIndex].AnswerAnim.SetTrigger("Correct");
                _spriteHolder.transform.DOPunchPosition(Vector2.one * 1.5f, 0.3f, 0, 0);
                _spriteHolder.sprite = _spriteRight;

                // PlaySFX returns the AudioSource; its clip length sets how long the full verse
                // stays on screen before the game moves on.
                _currentVoice = AudioManager.Instance.PlaySFX(_questions[_currentQuestion].ArabVoice, false);

                _questionHolder.SetQuestion(_questions[_currentQuestion].LatinFull, _questions[_currentQuestion].ArabFull);
                _questionHolder.transform.DOPunchScale(new Vector3(1.5f, 1.5f, 1.5f), 1f, 0, 0);

                float waitTime = _currentVoice.clip.length;

                yield return new WaitForSeconds(waitTime);

                // An extra second after the recitation ends.
                yield return new WaitForSeconds(1f);

                _currentQuestion++;

                // _questionsTemp has the same length as _questions, so this is true after the last
                // question.
                if (_currentQuestion == _questionsTemp.Length)
                {
                    SetAnswerButtonActive(false);
                    SetAnswerHolderActive(false);
                    // Invoke looks the method up by name, so renaming EndGame breaks this call.
                    Invoke("EndGame", 1f);
                }
                else
                {
                    for (int i = 0; i < _answerList.Length; i++)
                    {
                        _answerHolders[i].AnswerAnim.SetTrigger("Hide");
                    }
                    _questionHolder.GetComponent<Animator>().SetTrigger("Hide");
                    SetAnswerHolderActive(false);

                    // The new choices are filled while the holders are hidden. The question text
                    // is swapped half a second later, before the Show triggers.
                    GenerateAnswerList();
                    yield return new WaitForSeconds(0.5f);

                    _questionHolder.SetQuestion(_questions[_currentQuestion].Latin, _questions[_currentQuestion].Arab);

                    yield return new WaitForSeconds(0.5f);

                    for (int i = 0; i < _answerList.Length; i++)
                    {
                        _answerHolders[i].AnswerAnim.SetTrigger("Show");

                        if (i == _answerList.Length - 1)
                        {
                            _questionHolder.GetComponent<Animator>().SetTrigger("Show");
                        }
                    }

                    SetAnswerButtonActive(true);
                    SetAnswerHolderActive(true);
                    _spriteHolder.transform.DOPunchPosition(Vector2.one * 1.5f, 0.3f, 0, 0);
                    _spriteHolder.sprite = _spriteIdle;

                    // Resume rather than start, so the round keeps its remaining time.
                    _timer.ResumeTimer();
                }
            }
            else
            {
                // This slot stays unclickable even after the buttons are enabled again below,
                // because SetAnswerButtonActive sets enabled, not interactable. GenerateAnswerList
                // restores it for the next question.
                _answerHolders[chosenIndex].AnswerButton.interactable = false;
                _answerHolders[chosenIndex].AnswerAnim.SetTrigger("Disable");
                SetAnswerHolderActive(false);
                _wrongChoiceCounter++;

                AudioManager.Instance.PlaySFX(_wrongSFX, false);
                _spriteHolder.transform.DOPunchPosition(Vector2.one * 1.5f, 0.3f, 0, 0);
                _spriteHolder.sprite = _spriteWrong;

                // The wrong face stays for 1.5 seconds, then returns to idle and the remaining
                // choices reopen.
                yield return new WaitForSeconds(1.5f);

                _spriteHolder.transform.DOPunchPosition(Vector2.one * 1.5f, 0.3f, 0, 0);
                _spriteHolder.sprite = _spriteIdle;
                SetAnswerButtonActive(true);
                SetAnswerHolderActive(true);

                _timer.ResumeTimer();
            }
        }

        /// <summary>
        /// Reached from the timer's completion callback or from the Invoke after the last question.
        /// </summary>
        private void EndGame()
        {
            _timer.StopTimer();

            // Stops any time-up tick that is still playing.
            AudioManager.Instance.StopSFX(_timeUpSFX);

            // Score and stars are read now; ShowResult only delays the panel by one second.
            StartCoroutine(ShowResult(_scoringSystem.GetResultScore(), _scoringSystem.GetStar()));
        }

        private IEnumerator ShowResult(int score, int star)
        {
            yield return new WaitForSeconds(1f);

            ShowResultPanel(score, star);
        }

        private IEnumerator ResumeTimer()
        {
            _timer.ResumeTimer();

            yield return null;
        }

        /// <summary>
        /// Sets Button.enabled, which is separate from interactable, so slots turned off by a wrong
        /// pick stay unclickable.
        /// </summary>
        private void SetAnswerButtonActive(bool active)
        {
            foreach (AnswerHolder answer in _answerHolders)
            {
                answer.AnswerButton.enabled = active;
            }
        }

        private void SetAnswerHolderActive(bool active)
        {
            foreach (AnswerHolder answer in _answerHolders)
            {
                answer.AnswerButton.enabled = active;
            }
        }

        private void SetAnswerButtonAction(Button button, int chosenIndex)
        {
            // Removing the old listeners first keeps repeated binding from stacking several
            // ChooseAnswer calls on one click.
            button.onClick.RemoveAllListeners();
            // The lambda captures the chosenIndex parameter, so each button keeps its own slot
            // index rather than the loop's final value.
            button.onClick.AddListener(() =>
            {
                ChooseAnswer(chosenIndex);
            });
        }

        private void ChooseAnswer(int chosenIndex)
        {
            // Buttons are disabled before the coroutine starts, so a second click during the
            // sequence cannot start another one.
            SetAnswerButtonActive(false);

            StartCoroutine(PlayChoiceAnimation(chosenIndex));
        }
    }
}
