/*
 * Runs the whack-a-mole round: a countdown timer, a spawner coroutine that activates random free
 * holes, combo-based scoring, and power-ups that change spawn speed or remaining time.
 * WhackAreaBehavior reports every click outcome through the public methods HitMole, Miss, Haste,
 * TimeUp, TimeDown and ResetCombo, each of which goes through ComboMultiplier to update the combo,
 * the score view, the NormalScoringSystem and the star slider. OnStart configures the timer with
 * EndGame as its completion callback, and OnCountDownCompleted then starts both the spawner and
 * the timer. Update drives the timer text, the final-seconds ticking sound, the haste countdown
 * and the combo label while Enabled.
 */
using com.kleberswf.lib.core;
using com.kleberswf.lib.ui;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GARRETRA.MiniGame.WhackAMole
{
    public class GameManager : BaseGameManager
    {
        [Header("SFX")]
        [SerializeField] AudioDetail _hitSFX;
        [SerializeField] AudioDetail _missSFX;
        [SerializeField] AudioDetail _powerUpSFX;
        [SerializeField] AudioDetail _powerDownSFX;
        [SerializeField] AudioDetail _timeUpSFX;

        [Header("Views")]
        [SerializeField] ScoreView _scoreView;
        [SerializeField] Text _UITimer;
        [SerializeField] GameObject _buffHolder;
        [SerializeField] Slider _buffDurationSlider;
        [SerializeField] UIStarTracker _starTracker;
        [SerializeField] GameObject _comboTextHolder;

        [Header("Configurations")]
        [SerializeField] float _duration;
        [SerializeField] float _durationSpawn;
        [SerializeField] List<WhackAreaBehavior> _whackList;

        [Header("Game Mechs")]
        [SerializeField] float _baseScorePerMole = 15f;
        /// <summary>
        /// Each combo step adds 0.25 to the multiplier, which is floored at 1, so the bonus only
        /// begins after the fourth consecutive event.
        /// </summary>
        [SerializeField] float _baseMultiplierPerCombo = .25f;

        [Header("VFX")]
        [SerializeField] GameObject _onHitParticle;

        Timer _timer;
        NormalScoringSystem _scoringSystem;

        float _hasteTimer;
        /// <summary>
        /// Seconds until the next time-running-out tick sound.
        /// </summary>
        float _secondsCounter = 1f;
        float _hasteDuration = 5f;

        bool _shouldSpawnTimeBuff;
        bool _end;
        bool _haste;

        /// <summary>
        /// The configured spawn interval, kept so haste can be undone exactly.
        /// </summary>
        float _initDurationSpawn;

        int _combo;

        static GameManager _instance;
        public static GameManager Instance { get { return _instance; } }
        /// <summary>
        /// The game counts as running only when not paused, with the tutorial panel hidden and no
        /// result shown yet.
        /// </summary>
        public bool Enabled { get { return !_isGamePaused && !_tutorial.Panel.activeInHierarchy && _result==null; } }
        public bool ShouldSpawnTimeBuff { get { return _shouldSpawnTimeBuff; } set { _shouldSpawnTimeBuff = value; } }
        public GameObject OnHitParticle { get { return _onHitParticle; } }
        IEnumerator WhackAreaCommunicator()
        {
            bool isActive = false;

            while (!_end)
            {
                // The wait is jittered by ±0.5 s and floored at 0.4 s; with _durationSpawn = 0.6,
                // draws from 0.1 to 1.1 s become 0.4 to 1.1 s.
                float _waitTime = Random.Range(_durationSpawn - .5f, _durationSpawn + .5f);
                if (_waitTime < .4f)
                    _waitTime = .4f;

                int _chance;

                // Random holes are polled every 0.1 s until a free one is found, so when every
                // hole is busy the spawner waits here.
                do
                {
                    _chance = Random.Range(0, _whackList.Count);
                    isActive = _whackList[_chance]._isActive;
                    yield return new WaitForSeconds(.1f);                    
                } while (isActive);

                _whackList[_chance].SpawnRandom();

                yield return new WaitForSeconds(_waitTime);
            }

            yield return null;
        }

        IEnumerator HasteGame()
        {
            _haste = true;
            // The halved interval lasts until Update sees _hasteTimer run out and restores
            // _initDurationSpawn.
            _durationSpawn /= 2f;
            if (!_buffHolder.activeInHierarchy)
            {
                _buffHolder.SetActive(true);
            }
            else
            {
                // When the buff panel is already shown, its Spawn animation is retriggered instead
                // of reactivating it.
                _buffHolder.GetComponent<Animator>().SetTrigger("Spawn");
            }

            _hasteTimer = _hasteDuration;
            yield return null;
        }

        void EndGame()
        {
            _timer.StopTimer();
            AudioManager.Instance.StopSFX(_timeUpSFX);
            ShowResultPanel(_scoringSystem.GetResultScore(),_scoringSystem.GetStar());
            
        }

        void ComboMultiplier(bool hitMole, bool reset = false, bool isKing = false)
        {

            int toAdd = 0;
            int previousScore = _scoreView.Score;

            if (!reset)
            {
                // Any non-reset event, including picking up a power-up, extends the combo, but
                // only hits on moles score.
                _comboTextHolder.GetComponent<Animator>().SetTrigger("Spawn");
                _combo++;
                if (hitMole)
                {
                    // Example: at combo 6 the multiplier is 1.5, so a mole gives (int)22.5 = 22
                    // points and a king mole 110.
                    float multiplier = Mathf.Clamp(_combo * _baseMultiplierPerCombo, 1f, float.MaxValue);
                    toAdd = (int)(_baseScorePerMole * multiplier);
                    if (isKing)
                        toAdd *= 5;
                    Debug.Log("Get score " + toAdd);
                }
                else
                    toAdd = 0;

            }
            else
            {
                _combo = 0;

                if (hitMole)
                    toAdd = -10;
                else
                    toAdd = 0;
            }

            _scoreView.Score += toAdd;

            // The scoring system receives the raw amount, while the visible score is the one
            // clamped at zero below.
            _scoringSystem.AddScore(toAdd);
            _starTracker.UpdateSlider((float)_scoringSystem.Score / (float)_scoringSystem.MaxScore);

            if (_scoreView.Score < 0)
                _scoreView.Score = 0;
            else
            {
                if (_scoreView.Score != previousScore)
                {
                    _scoreView.UpdateView();
                }
            }
        }

        protected override void Awake()
        {
            _instance = this;
            base.Awake();
            _initDurationSpawn = _durationSpawn;
            _timer = GetComponent<Timer>();
            _scoringSystem = GetComponent<NormalScoringSystem>();
            _starTracker.InitView(_scoringSystem);

            _scoreView.Score = 0;
            _scoreView.UpdateView();
        }

        protected override void OnStart()
        {
            base.OnStart();
            _timer.SetDuration(_duration);
            _timer.OnCountDownComplete = EndGame;
            _UITimer.text = _duration + string.Empty;

        }

        protected override void OnCountDownCompleted()
        {
            base.OnCountDownCompleted();
            StartCoroutine(WhackAreaCommunicator());
            _timer.StartTimer();
        }

        protected override void Update()
        {
            base.Update();

            if (Enabled)
            {
                if (_timer.IsActive)
                {
                    _UITimer.text = (int)_timer.GetCurrentTimer() + string.Empty;
                    // Under 11 s the tick sound plays once per second, and twice per second once 3
                    // s or less remain.
                    if(_timer.GetCurrentTimer() < 11f)
                    {
                        _secondsCounter -= Time.deltaTime;
                        if (_secondsCounter < 0f)
                        {
                            AudioManager.Instance.PlaySFX(_timeUpSFX);
                            if (_timer.GetCurrentTimer() > 3f)
                            {
                                _secondsCounter = 1f;
                            }
                            else
                            {
                                _secondsCounter = .5f;
                            }
                        }
                    }
                    
                }

                if (_haste)
                {
                    if (_hasteTimer > 0f)
                    {
                        // The buff slider shows the remaining fraction of the 5 s haste period.
                        _buffDurationSlider.value = _hasteTimer / _hasteDuration;
                        _hasteTimer -= Time.deltaTime;
                    }
                    else
                    {
                        _buffHolder.GetComponent<Animator>().SetTrigger("Hide");
                        _haste = false;
                        _durationSpawn = _initDurationSpawn;
                    }
                }
                // The combo label appears only from the second consecutive event onward.
                if(_combo > 1)
                {
                    _comboTextHolder.SetActive(true);
                }
                else
                {
                    _comboTextHolder.SetActive(false);
                }
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _hitSFX = null;
            _missSFX = null;
            _powerDownSFX = null;
            _powerUpSFX = null;
            _timeUpSFX = null;
            _scoreView = null;
            _UITimer = null;
            _buffHolder = null;
            _buffDurationSlider = null;
            _starTracker = null;
            _comboTextHolder = null;
            _whackList = null;
            _onHitParticle = null;
            _timer = null;
            _scoringSystem = null;
            _instance = null;
        }

        public void HitMole(bool isKing)
        {
            AudioManager.Instance.PlaySFX(_hitSFX);
            ComboMultiplier(true, false, isKing);
        }

        public void Miss()
        {
            AudioManager.Instance.PlaySFX(_missSFX);
            // Clicking an empty hole counts as a penalised reset: the combo drops to 0 and 10
            // points are deducted.
            ComboMultiplier(true,true);
        }

        public void Haste()
        {
            ComboMultiplier(false);
            AudioManager.Instance.PlaySFX(_powerUpSFX);
            // A second haste during an active one restores the base interval before halving again,
            // so the interval stays at half of the configured value instead of a quarter, and the
            // 5 s period starts over.
            if (!_haste)
                StartCoroutine(HasteGame());
            else
            {
                StopCoroutine(HasteGame());
                _durationSpawn = _initDurationSpawn;
                StartCoroutine(HasteGame());
            }
        }

        public void TimeUp()
        {
            ComboMultiplier(false);
            AudioManager.Instance.PlaySFX(_powerUpSFX);
            // The new duration is the current reading plus 5 s, so 12 s left becomes 17 before the
            // reset.
            _timer.SetDuration(_timer.GetCurrentTimer() + 5f);
            _timer.ResetTimer();
        }

        public void TimeDown()
        {
            ComboMultiplier(false,true);
            AudioManager.Instance.PlaySFX(_powerDownSFX);
            float newTimer;

            // Ten seconds are removed with a floor of 1 s: 25 s becomes 15, while 8 s becomes 1.
            if (_timer.GetCurrentTimer() - 10 < 0f)
                newTimer = 1f;
            else
                newTimer = _timer.GetCurrentTimer() - 10;

            _timer.SetDuration(newTimer);
            _timer.ResetTimer();
        }

        public void ResetCombo()
        {
            ComboMultiplier(false, true);
            AudioManager.Instance.PlaySFX(_missSFX);
        }
    }
}
