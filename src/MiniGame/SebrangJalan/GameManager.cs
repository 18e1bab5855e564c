/*
 * Runs the road-crossing minigame. After start it cycles a traffic light shared by every
 * CarManager in the list, spawns characters, scores 10 points per finished crossing and ends after
 * a 120 second timer with a star rating. Cars and characters read TrafficLightState directly from
 * this object, and the static Instance is set in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using com.kleberswf.lib.core;

namespace GARRETRA.MiniGame.SebrangJalan
{
    public class GameManager : BaseGameManager
    {

        #region Fields

        public static GameManager Instance { get { return _instance; } }
        private static GameManager _instance;

        [Header("UI")]
        [SerializeField] private ScoreView _scoreView;
        [SerializeField] private GameObject _scoreUI;
        [SerializeField] private GameObject _UITimer;
        [SerializeField] private Text _timerUI;
        [SerializeField] private GameObject _canvas;

        [Header("PopUps")]
        [SerializeField] private GameObject _redLightText;

        [Header("Audios")]
        [SerializeField] private AudioDetail _successAudio;
        /// <summary>
        /// True means green for cars: car managers spawn only while it is true, and characters
        /// touching Wall or Hold triggers while it is true are sent back.
        /// </summary>
        public bool TrafficLightState;

        [Header("Spawns Character")]
        [SerializeField] private CharacterSpawner _characterSpawner;

        private Timer _timer;
        private bool _end;

        public List<CarManager> ListOfCarManager;

        #endregion

        #region Unity Callback

        /// <summary>
        /// The score and timer UI are reset and kept hidden until the start countdown finishes.
        /// </summary>
        protected override void Awake()
        {
            _timer = GetComponent<Timer>();
            _scoreView.Score = 0;
            _scoreView.UpdateView();
            _end = false;

            base.Awake();
            _scoreUI.SetActive(false);
            _UITimer.SetActive(false);
            _instance = this;
        }

        /// <summary>
        /// Sets the light to green, then spawns the first character and starts the light cycle. The
        /// timer duration is set here, but the countdown itself starts in OnCountDownCompleted and
        /// calls EndGame when it ends.
        /// </summary>
        protected override void OnStart()
        {
            TrafficLightState = true;

            _characterSpawner.SpawnCharacter();
            StartCoroutine(CarCommunicator());

            _timer.SetDuration(120);

            _timer.OnCountDownComplete = EndGame;
        }

        protected override void OnCountDownCompleted()
        {
            base.OnCountDownCompleted();
            _timer.StartCountDown(120);
            _scoreUI.SetActive(true);
            _UITimer.SetActive(true);
        }

        protected override void Update()
        {
            base.Update();

            if (_timer.IsActive)
            {
                // Shows whole seconds, truncated toward zero.
                _timerUI.text = (int)_timer.GetCurrentTimer() + string.Empty;
            }
        }
       
        #endregion

        #region Custom Function
        /// <summary>
        /// Alternates 10 seconds of green and 15 seconds of red on every car manager. _end is
        /// checked only at the top of the loop, so a cycle already in progress still finishes its
        /// waits after EndGame.
        /// </summary>
        IEnumerator CarCommunicator()
        {
            while (_end == false)
            {
                foreach (var carManager in ListOfCarManager)
                {
                    TrafficLightState = true;
                    carManager.TrafficLightBehavior(TrafficLightState);
                    _redLightText.SetActive(false);
                }
                yield return new WaitForSeconds(10f);
                foreach (var carManager in ListOfCarManager)
                {
                    TrafficLightState = false;
                    carManager.TrafficLightBehavior(TrafficLightState);
                    _redLightText.SetActive(true);
                }
                yield return new WaitForSeconds(15f);
            }

        }

        IEnumerator CharacterSpawn()
        {
            yield return new WaitForSeconds(5f);
            _characterSpawner.SpawnCharacter();
        }

        private void EndGame()
        {
            _timer.StopTimer();

            _end = true;

            var star = 0;

            // Scores rise in steps of 10: up to 30 gives one star, 40 or 50 gives two, and 60 or
            // more gives three.
            if (_scoreView.Score <= 30)
            {
                star = 1;
            }
            else if (_scoreView.Score <= 50)
            {
                star = 2;
            }
            else
            {
                star = 3;
            }

            ShowResultPanel(_scoreView.Score, star);
        }

        public void CharacterFinish()
        {
            _scoreView.Score = _scoreView.Score + 10;
            _scoreView.UpdateView();
            AudioManager.Instance.PlaySFX(_successAudio, false);
            // The next character appears 5 seconds after this one finishes.
            StartCoroutine(CharacterSpawn());
        }

        /// <summary>
        /// Plays the select sound and switches between resumed and paused through the base class.
        /// </summary>
        public void TogglePause()
        {
            AudioManager.Instance.PlaySFX("select", false);
            if (_isGamePaused)
                OnResumed();
            else
                OnPaused();
        }

        #endregion
    }
}
