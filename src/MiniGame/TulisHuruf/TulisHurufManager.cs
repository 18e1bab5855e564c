/*
 * Runs a timed letter-tracing round made of a fixed number of sets, each one a randomly dealt
 * holder prefab that contains dot coordinators. When the start countdown ends, the first set is
 * dealt, its coordinators are set up, and the timer starts with Conclude as its completion
 * callback. CheckCorrectness reacts only once every coordinator reports complete. It then scores
 * the set, marks the answer slot for that set, plays a two-second correct or wrong overlay, and
 * either deals the next set or concludes. The count of dealt sets, the score and the card pool are
 * shared by all of these steps, and Conclude turns the score into one to three stars.
 */
using GARRETRA.Loading;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.MiniGame.TulisHuruf
{
    /// <summary>
    /// OnStart looks up the Timer with GetComponent, so the required component guarantees that the
    /// lookup finds one.
    /// </summary>
    [RequireComponent(typeof(Timer))]
    public class TulisHurufManager : BaseGameManager
    {
        [SerializeField]
        [Header("Tulis Game Manager")]
        GameObject _UIGamePanel;
        [SerializeField]
        GameObject[] _dotsAndCoordinatorsHolderPrefabs;
        [SerializeField]
        int _setCounts;
        [SerializeField]
        int _timeSeconds;
        [SerializeField]
        int _scoreToAddIfCorrect;
        [SerializeField]
        int _scoreToAddIfWrong;

        [SerializeField]
        Text _timerText;

        [SerializeField]
        Sprite _correctAnswerSprite;
        [SerializeField]
        AudioDetail _correctAnswerAudio;
        [SerializeField]
        Sprite _wrongAnswerSprite;
        [SerializeField]
        Sprite _transparentSprite;
        [SerializeField]
        AudioDetail _wrongAnswerAudio;

        [SerializeField]
        Animator _finishedPanelOverlay;
        [SerializeField]
        Animator _correctPanelOverlay;
        [SerializeField]
        Animator _correctHijaiyahOverlay;
        [SerializeField]
        Animator _correctShineEffectOverlay;
        [SerializeField]
        Animator _wrongPanelOverlay;
        [SerializeField]
        Animator _wrongSymbolOverlay;

        [SerializeField]
        HorizontalLayoutGroup _panelAnswerStatusList;
        [SerializeField]
        AnswerStatus _answerStatusPrefab;

        /// <summary>
        /// This is the instance of the dealt set that is currently on screen. RegenerateSet
        /// destroys it before the next set replaces it.
        /// </summary>
        GameObject _currentDotsAndCoordinatorsHolder;

        static TulisHurufManager _instance;

        /// <summary>
        /// These are the coordinators found under the current holder. SetupCoordinators refreshes
        /// them for each new set, and CheckCorrectness reads them.
        /// </summary>
        SetOfDotCoordinator[] _coordinators;

        /// <summary>
        /// Holds the indices into _dotsAndCoordinatorsHolderPrefabs that have not been dealt yet in
        /// the current cycle. Once it is empty, it refills with every index.
        /// </summary>
        List<int> _availableCards = new List<int>();

        bool _isCorrect;
        bool _isStopTiming;
        /// <summary>
        /// Counts the sets dealt so far, starting at 1 for the first set. ShowAnswerStatus uses
        /// _currentSet - 1 as its index into _answerList.
        /// </summary>
        int _currentSet;
        int _countWin;
        int _currentScore;

        List<AnswerStatus> _answerList = new List<AnswerStatus>();
        Timer _timer;

        #region Properties
        /// <summary>
        /// Property to get whether the last answer was correct.
        /// </summary>
        /// <returns>True if the last answer was correct.</returns>
        public bool IsCorrect
        {
            get
            {
                // CheckCorrectness sets this only after all coordinators are complete. It stays
                // false until that first full check.
                return _isCorrect;
            }
        }

        /// <summary>
        /// Stays null until the first set is set up in OnCountDownCompleted. Only the first manager
        /// that reaches SetupCoordinators is stored here.
        /// </summary>
        public static TulisHurufManager Instance
        {
            get { return _instance; }
        }

        #endregion

        #region Buissness Logic

        protected override void OnStart()
        {
            // Builds one status slot per set under the layout group. Each slot starts with its
            // icon hidden, a transparent background and its Animator disabled, until
            // ShowAnswerStatus reveals it.
            for (int i = 0; i < _setCounts; i++)
            {
                _answerList.Add(Instantiate(_answerStatusPrefab));
                _answerList[i].transform.SetParent(_panelAnswerStatusList.transform, false);
                _answerList[i].AnswerImage.gameObject.SetActive(false);
                _answerList[i].AnswerBackground.sprite = _transparentSprite;
                _answerList[i].GetComponent<Animator>().enabled = false;
            }

            _timer = GetComponent<Timer>();
        }

        protected override void OnCountDownCompleted()
        {
            // The set must be dealt first, because SetupCoordinators searches the holder that
            // GenerateSet creates.
            GenerateSet();
            SetupCoordinators();
            _timer.StartCountDown(_timeSeconds);
            StartCoroutine(DoTiming());
            // When the countdown runs out, Conclude ends the round no matter how many sets are
            // left.
            _timer.OnCountDownComplete = Conclude;
        }

        IEnumerator DoTiming()
        {
            // Refreshes the on-screen seconds roughly once a second from the timer's floored
            // value. The loop stops when that value goes below zero, or when Conclude sets
            // _isStopTiming.
            int currentTime = Mathf.FloorToInt(_timer.GetCurrentTimer());

            while (currentTime >= 0 && !_isStopTiming)
            {
                _timerText.text = currentTime.ToString();
                yield return new WaitForSeconds(1 - 0.01f);

                currentTime = Mathf.FloorToInt(_timer.GetCurrentTimer());
            }
        }

        void SetupCoordinators()
        {
            // GetComponentsInChildren also returns coordinators that sit on the holder itself, not
            // only on its children.
            _coordinators = _currentDotsAndCoordinatorsHolder.GetComponentsInChildren<SetOfDotCoordinator>();

            foreach(SetOfDotCoordinator coordinator in _coordinators)
            {
                coordinator.SetUp();
            }
            
            if (_instance == null)
            {
                _instance = this;
            }
        }

        /// <summary>
        /// Method to initialized available cards pool.
        /// </summary>
        void InitAvailableCards()
        {
            for (int i = 0; i < _dotsAndCoordinatorsHolderPrefabs.Length; i++)
            {
                _availableCards.Add(i);
            }
        }

        /// <summary>
        /// Method to randomly deal a card from card pools and remove it from pool.
        /// </summary>
        void GenerateSet()
        {
            // Refilling only when the pool is empty means no prefab is dealt twice until all of
            // them have been dealt once.
            if (_availableCards.Count == 0)
            {
                InitAvailableCards();
            }

            // Example: with three prefabs the pool is [0,1,2]. If idx is 1, card 1 is spawned and
            // the pool becomes [0,2].
            int idx = Random.Range(0, _availableCards.Count);
            int cardValue = _availableCards[idx];

            _currentDotsAndCoordinatorsHolder = Instantiate(_dotsAndCoordinatorsHolderPrefabs[cardValue]);
            _currentDotsAndCoordinatorsHolder.transform.SetParent(_UIGamePanel.transform, false);
            _currentDotsAndCoordinatorsHolder.gameObject.SetActive(true);
            _availableCards.RemoveAt(idx);
            // The set counter advances on every deal, including the first one.
            _currentSet++;
        }

        void RegenerateSet()
        {
            // The old holder is removed before the new one is built, so only one set is on the
            // panel at a time.
            if (_currentDotsAndCoordinatorsHolder != null)
                Destroy(_currentDotsAndCoordinatorsHolder.gameObject);

            _currentDotsAndCoordinatorsHolder = null;

            GenerateSet();
            SetupCoordinators();

            // This static reset is called only after the new set and its coordinators exist.
            DotHijaiyah.Reset();
        }

        void ShowAnswerStatus(bool Answer)
        {
            // The slot index follows the set number, so the first set marks slot 0. Because
            // CheckCorrectness concludes when _currentSet reaches _setCounts, the index never goes
            // past the last slot.
            _answerList[_currentSet - 1].AnswerImage.gameObject.SetActive(true);

            if (Answer)
            {
                _answerList[_currentSet - 1].AnswerImage.sprite = _correctAnswerSprite;
            }
            else
            {
                _answerList[_currentSet - 1].AnswerImage.sprite = _wrongAnswerSprite;
            }

            _answerList[_currentSet - 1].GetComponent<Animator>().enabled = true;
            _answerList[_currentSet - 1].GetComponent<Animator>().Play("Answer Bg Appear");
        }

        IEnumerator OnAnswerCorrect()
        {
            _countWin++;
            _currentScore += _scoreToAddIfCorrect;
            print("AYE AYE AHA AHA");
            ShowAnswerStatus(true);
            _finishedPanelOverlay.gameObject.SetActive(true);
            _correctPanelOverlay.gameObject.SetActive(true);
            // The holder prefab must carry a Huruf component, because its letter sprite is copied
            // into the correct-answer overlay.
            _correctHijaiyahOverlay.GetComponent<Image>().sprite = _currentDotsAndCoordinatorsHolder.GetComponent<Huruf>().HurufImage.sprite;
            _finishedPanelOverlay.Play("Finish Overlay");
            _correctPanelOverlay.Play("Effect Overlay");
            _correctShineEffectOverlay.Play("Effect Shine");
            _correctHijaiyahOverlay.Play("Hijaiyah Correct");

            // The overlays stay up for the same two seconds that CheckCorrectness waits before
            // moving on.
            yield return new WaitForSeconds(2f);
            _finishedPanelOverlay.gameObject.SetActive(false);
            _correctPanelOverlay.gameObject.SetActive(false);
        }

        IEnumerator OnAnswerWrong()
        {
            _currentScore += _scoreToAddIfWrong;
            print("ngawur lau");
            ShowAnswerStatus(false);
            _finishedPanelOverlay.gameObject.SetActive(true);
            _wrongPanelOverlay.gameObject.SetActive(true);
            _finishedPanelOverlay.Play("Finish Overlay");
            _wrongPanelOverlay.Play("Wrong Overlay");
            _wrongSymbolOverlay.Play("Wrong Symbol Overlay");

            yield return new WaitForSeconds(2f);
            _finishedPanelOverlay.gameObject.SetActive(false);
            _wrongPanelOverlay.gameObject.SetActive(false);
        }

        void Conclude()
        {
            _isStopTiming = true;
            _timer.StopTimer();
            // Three stars need a score of at least one correct score per set. For example, with 10
            // points per correct answer and 5 sets, the threshold is 50.
            if (_currentScore >= _scoreToAddIfCorrect * _setCounts)
            {
                ShowResultPanel(_currentScore, 3);
            }
            else if (_currentScore >= 30)
            {
                ShowResultPanel(_currentScore, 2);
            }
            else
            {
                ShowResultPanel(_currentScore, 1);
            }

        }

        public IEnumerator CheckCorrectness()
        {
            print("checking correctness");
            // Both loops stop at the first coordinator that fails their check. With no
            // coordinators at all, both checks pass, and the set counts as correct.
            bool isAllCompleted = true;
            int coordinatorIter = 0;
            while (coordinatorIter < _coordinators.Length && isAllCompleted == true)
            {
                isAllCompleted = _coordinators[coordinatorIter].IsComplete;
                if (isAllCompleted)
                {
                    ++coordinatorIter;
                }
            }

            // An unfinished set gives no feedback and no score. The coroutine simply ends, leaving
            // the timer running.
            if (!isAllCompleted)
            {
                print("not all completed");
                yield break;
            }

            bool isAllValid = true;
            coordinatorIter = 0;
            while (coordinatorIter < _coordinators.Length && isAllValid == true)
            {
                isAllValid = _coordinators[coordinatorIter].IsValid;
                if (isAllValid)
                {
                    ++coordinatorIter;
                }
            }

            _isCorrect = isAllValid;
            // The timer is paused during the two-second feedback and resumed before the next set
            // is dealt.
            _timer.StopTimer();
            if (_isCorrect)
            {
                StartCoroutine(OnAnswerCorrect());

                yield return new WaitForSeconds(2f);
            }
            else
            {
                StartCoroutine(OnAnswerWrong());

                yield return new WaitForSeconds(2f);
            }

            _timer.ResumeTimer();
            // After the last set, the round concludes right away instead of waiting for the
            // countdown to finish.
            if(_currentSet == _setCounts)
            {
                Conclude();
            }
            else
            {
                RegenerateSet();
            }

        }// end of CheckCorrectness method.
        #endregion
    }
}
