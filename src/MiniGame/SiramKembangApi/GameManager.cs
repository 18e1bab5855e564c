/*
 * Runs the firework-dousing round: a countdown timer, fireworks lit one after another, a life
 * count that drops when a firework bursts, and an end sequence with a win/lose popup and the
 * result panel. Awake wires up the scoring system and the Timer. KembangApi, PlayerController and
 * WaterController use the static Instance to report through AddScore and IncreaseFail. Update
 * advances the lighting schedule only while Enabled holds. The round ends when the score target is
 * reached, when a fail comes with no lives left, or through the Timer's OnCountDownComplete
 * callback.
 */
using com.kleberswf.lib.core;
using GARRETRA.Utility;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.MiniGame.SiramKembangApi
{
    [RequireComponent(typeof(Timer))]
    [RequireComponent(typeof(NormalScoringSystem))]
    public class GameManager : BaseGameManager
    {
        [Header("SFX")]
        [SerializeField] private AudioDetail _timesUpSFX;

        [SerializeField]
        [Header("Game World")]
        private KembangApi[] _kembangApis;
        [SerializeField] private LifeSprite _lifeSprite;
        [SerializeField] private Image _timerHolder;
        [SerializeField] private Text _UITimer;
        [SerializeField] private float _duration;
        [SerializeField] private int _extinguishCount;
        [SerializeField] private float _scorePerExtinguish;

        [Header("Post-game Sequences")]
        [SerializeField] private float _delay;
        [SerializeField] private Image _popUpHolder;
        [SerializeField] private Image _popUpImage;
        [SerializeField] private Sprite _winSprite;
        [SerializeField] private Sprite _lostSprite;
        [SerializeField] private int _life = 2;

        private NormalScoringSystem _scoringSystem;
        private Timer _timer;
        private bool _coroutineStart;
        private bool _isGameEnded;
        private bool _countDownCompleted;
        private bool _isResultShown;
        private bool _isGameOver;
        /// <summary>
        /// Total added through AddScore; GameCompleted compares this value, not the scoring
        /// system's score, against the target.
        /// </summary>
        private float _currentScore;
        /// <summary>
        /// Seconds until the next firework is lit; it counts down only while Enabled is true.
        /// </summary>
        private float _lightTimer;
        /// <summary>
        /// Number of lightings so far; taken modulo the array length to pick the next firework.
        /// </summary>
        private int _currentLight;
        /// <summary>
        /// Seconds until the next warning tick in the final part of the timer.
        /// </summary>
        private float _secondsCounter = 1f;

        private static GameManager _instance;
        public static GameManager Instance
        {
            get { return _instance; }
        }

        public bool Enabled
        {
            // Gameplay runs only after the pre-game countdown completes, while the tutorial panel
            // is hidden and the game is unpaused, and before either the end sequence or the result
            // panel begins.
            get { return !_isGameEnded && !_isGamePaused && !_tutorial.Panel.activeInHierarchy && _countDownCompleted && !_isResultShown; }
        }

        public bool GameCompleted
        {
            // The target is _extinguishCount extinguishes; for example, 10 at 5 points each needs
            // a score of 50.
            get { return _currentScore >= _extinguishCount * _scorePerExtinguish; }
        }

        protected override void Awake()
        {
            base.Awake();

            _instance = this;
            _scoringSystem = GetComponent<NormalScoringSystem>();
            // Max score is the same product GameCompleted uses, truncated to int.
            _scoringSystem.MaxScore = (int)(_extinguishCount * _scorePerExtinguish);
            _scoringSystem.ResetScore();
            _timer = GetComponent<Timer>();
            _timer.SetDuration(_duration);
            // When the timer finishes it goes straight to ShowResult and skips the win/lose popup
            // in EndGame.
            _timer.OnCountDownComplete = ShowResult;
            _UITimer.text = ((int)_duration) + string.Empty;
            _isGameEnded = false;
            _countDownCompleted = false;
            _isResultShown = false;
            _isGameOver = false;
            _coroutineStart = false;

            // If either sprite is missing the popup holder is hidden, so no popup is seen, but
            // EndGame still waits _delay before showing the result.
            if (_winSprite == null || _lostSprite == null)
                _popUpHolder.gameObject.SetActive(false);
        }

        protected override void OnStart()
        {
            _currentScore = 0;
            // Fireworks are lit in the order of the array that Shuffle returns.
            _kembangApis = _kembangApis.Shuffle<KembangApi>();
            // The first firework lights after 5 seconds of enabled play.
            _lightTimer = 5f;
            _currentLight = 0;
        }

        protected override void Update()
        {
            base.Update();

            _timerHolder.GetComponent<Animator>().SetBool("Active", _timer.IsActive);
            if (Enabled)
            {
                if (_timer.IsActive)
                {
                    // The shown value is rounded up, so 9.2 seconds left shows 10; negative time
                    // shows 0.
                    _UITimer.text = ((_timer.GetCurrentTimer() > 0) ? Mathf.Ceil(_timer.GetCurrentTimer()) : 0) + string.Empty;
                    // Below 11 seconds a warning sound ticks: once per second while more than 4
                    // seconds remain, then every half second.
                    if (_timer.GetCurrentTimer() < 11f)
                    {
                        _secondsCounter -= Time.deltaTime;
                        if (_secondsCounter < 0f)
                        {
                            Singleton<AudioManager>.Instance.PlaySFX(_timesUpSFX);
                            if (_timer.GetCurrentTimer() > 4f)
                                _secondsCounter = 1f;
                            else
                                _secondsCounter = 0.5f;
                        }
                    }
                }
                // Reaching the target ends the round even if time is left.
                if (GameCompleted)
                    _isGameEnded = true;

                _lightTimer -= Time.deltaTime;
                if (_lightTimer <= 0)
                {
                    // Cycles through the fireworks in order: with 3 of them, the fifth lighting
                    // (_currentLight 4) picks index 1. The array must not be empty, because modulo
                    // by zero throws.
                    int selector = _currentLight % _kembangApis.Length;
                    _kembangApis[selector].LightFirework();
                    _currentLight++;
                    // Each later lighting follows after 0.5 to 3 seconds.
                    _lightTimer = Random.Range(.5f, 3f);
                }
            }

            if (_isGameEnded)
            {
                _timer.StopTimer();

                // This branch runs every frame after the end, so _coroutineStart lets EndGame
                // start only once.
                if (!_coroutineStart)
                {
                    StartCoroutine(EndGame());
                    _coroutineStart = true;
                }
            }
        }

        protected override void OnCountDownCompleted()
        {
            _timer.StartTimer();
            // Setting this flag is what first lets Enabled become true.
            _countDownCompleted = true;
        }

        public void IncreaseFail()
        {
            // A fail takes a life while any remain; only a fail at 0 lives ends the game. With
            // _life = 2 the third fail ends it, and LifeSprite receives 1 and then 0 before that.
            if (_life > 0)
            {
                Debug.Log("Failed, life remaining : " + _life);
                _life--;
                _lifeSprite.ChangeSprite(_life);
            }
            else
            {
                // Also marks game over so that EndGame shows the lost sprite.
                _isGameEnded = true;
                _isGameOver = true;
            }
        }

        public void AddScore()
        {
            // Score goes to the local total used by GameCompleted and also to the scoring system
            // used for the result panel.
            _currentScore += _scorePerExtinguish;
            _scoringSystem.AddScore(_scorePerExtinguish);
        }

        public void TogglePause()
        {
            OnPaused();
        }

        private IEnumerator EndGame()
        {
            // Setting this at once turns Enabled false, which freezes input and lighting while the
            // popup shows.
            _isResultShown = true;
            if (_isGameOver)
                _popUpImage.sprite = _lostSprite;
            else
                _popUpImage.sprite = _winSprite;
            _popUpHolder.GetComponent<Animator>().SetTrigger("Show");
            // The popup stays up for _delay seconds before the result panel appears.
            yield return new WaitForSeconds(_delay);
            ShowResult();
        }

        private void ShowResult()
        {
            _isResultShown = true;
            // Here the timer text shows the remaining time truncated to whole seconds.
            _UITimer.text = ((int)_timer.GetCurrentTimer()) + string.Empty;
            ShowResultPanel(
                _scoringSystem.GetResultScore(),
                _scoringSystem.GetStar()
            );
        }
    }
}
