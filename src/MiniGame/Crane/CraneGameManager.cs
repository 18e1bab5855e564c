/*
 * Sets up and runs one round of the crane game. Awake resolves the level configuration, falling
 * back to the inspector default, and pushes its spawn, pendulum and duration settings to the
 * spawner and pendulum. OnStart fills the background and tutorial sprites and initialises the
 * timer and star tracker. When the base countdown finishes, the timer starts and the claw and
 * spawner are told the game began. Scores flow through AddScore into the scoring system and star
 * tracker. The timer's completion callback, ShowResult, sets the end flag, which Update then
 * pushes to every game object each frame.
 */
using GARRETRA.Utility;
using com.kleberswf.lib.core;
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.MiniGame.Crane
{
    public class CraneGameManager : BaseGameManager
    {
        /* Fields */
        [Header("Crane Game Manager")]
        [SerializeField]
        private Image _fieldBackground;

        [SerializeField]
        private CraneGameTimer _timer;

        [SerializeField]
        private DefaultScoreView _score;

        [SerializeField]
        private UIStarTracker _starTracker;

        [SerializeField]
        private Text _UITimer;

        [SerializeField]
        private LevelConfiguration _defaultConfiguration;

        [SerializeField]
        private GameObject _clawHolder;

        [SerializeField]
        [Header("Tutorial Sprites")]
        private Image _objectA;

        [SerializeField]
        private Image _objectB;

        [SerializeField]
        private Image _objectPenaltyA;

        [SerializeField]
        private Image _objectPenaltyB;

        [SerializeField]
        [Header("Timer SFX")]
        private AudioDetail _injuryTime;

        [SerializeField]
        private float _duration = 120;
        private NormalScoringSystem _scoringSystem;
        private int _totalScore;
        private bool _isGameEnded;
        private int _maxScore;
        /// <summary>
        /// Assigned at the end of Awake and cleared in OnDestroy. ClawController reads the pause
        /// state through it.
        /// </summary>
        private static CraneGameManager _instance;
        private LevelConfiguration _levelConfiguration;
        private AudioDetail _currentAudio;
        private int _playCounter = 3;
        /// <summary>
        /// Seconds left until the next warning tick during the final ten seconds of the round.
        /// </summary>
        private float _secondsCounter = 1;

        public static CraneGameManager Instance
        {
            get { return _instance; }
        }

        // Start is called before the first frame update
        protected override void OnStart()
        {
            _fieldBackground.sprite = _levelConfiguration.Background;

            // The tutorial images use the first sprite of pickable prefabs 0, 1, 4 and 5. The
            // configuration therefore needs at least six entries, each carrying a
            // PickupController.
            _objectA.sprite = _levelConfiguration.PickableObjects[0].GetComponent<PickupController>().ObjectSprite[0];
            _objectB.sprite = _levelConfiguration.PickableObjects[1].GetComponent<PickupController>().ObjectSprite[0];
            _objectPenaltyA.sprite = _levelConfiguration.PickableObjects[4].GetComponent<PickupController>().ObjectSprite[0];
            _objectPenaltyB.sprite = _levelConfiguration.PickableObjects[5].GetComponent<PickupController>().ObjectSprite[0];

            // Cached so AddScore can turn the running score into a 0 to 1 slider fraction.
            _maxScore = _scoringSystem.MaxScore;

            _timer.SetDuration(_duration);

            _starTracker.InitView(_scoringSystem);

            _UITimer.text = (int)_duration + string.Empty;
        }

        protected override void Awake()
        {
            base.Awake();
            // Places the claw holder 0.8 units below the star tracker, keeping the tracker's x and
            // z.
            Vector3 pos = _starTracker.transform.position;
            Vector3 target = new Vector3(pos.x, _starTracker.transform.position.y -0.8f, _starTracker.transform.position.z);
            _clawHolder.transform.position = target;
            _scoringSystem = GetComponent<NormalScoringSystem>();
            _timer.OnCountDownComplete = ShowResult;

            // The `as` cast yields null when GameData holds no LevelConfiguration or another type,
            // which triggers the default.
            _levelConfiguration = Singleton<GameData>.Instance.LevelConfiguration as LevelConfiguration;

            if (_levelConfiguration == null)
            {
                _levelConfiguration = _defaultConfiguration;
            }

            ObjectSpawner.Instance.SetSpawnItems(_levelConfiguration);
            ObjectSpawner.Instance.SpawnInterval = _levelConfiguration.SpawnInterval;
            PendulumController.Instance.RotationSpeed = _levelConfiguration.PendulumSpeed;

            // The level's duration overrides the inspector value; OnStart hands this value to the
            // timer and the label.
            _duration = _levelConfiguration.Duration;
            _instance = this;
        }

        // Update is called once per frame
        protected override void Update()
        {
            base.Update();

            if (_timer.IsActive)
            {
                // The label rounds up, so 9.2 seconds shows "10", and any value at or below zero
                // shows "0".
                _UITimer.text = (_timer.GetCurrentTimer() > 0 ? Mathf.Ceil(_timer.GetCurrentTimer()) : 0) + string.Empty;

                // Inside the last ten seconds, the warning sound repeats every second, then every
                // half second once three or fewer seconds remain. Above ten seconds the counter is
                // held at 1, so the first tick comes about a second after entering the window.
                if (_timer.GetCurrentTimer() <= 10)
                {
                    _secondsCounter -= Time.deltaTime;
                    if (_secondsCounter < 0)
                    {
                        Singleton<AudioManager>.Instance.PlaySFX(_injuryTime, false);

                        if (_timer.GetCurrentTimer() > 3)
                        {
                            _secondsCounter = 1;
                        }
                        else
                        {
                            _secondsCounter = 0.5f;
                        }
                    }
                }
                else { _secondsCounter = 1f; }
            }

            // After the end, this runs every frame. It flags the spawner, rotator, every
            // PickupController present that frame and the claw as ended, then stops the timer.
            if (_isGameEnded)
            {
                FindObjectOfType<ObjectSpawner>().IsGameEnded = true;
                FindObjectOfType<Utility.Rotator>().IsGameEnded = true;

                var items = FindObjectsOfType<PickupController>();
                foreach (PickupController item in items)
                {
                    item.IsGameEnded = true;
                }

                FindObjectOfType<ClawController>().IsGameEnded = true;
                _timer.StopTimer();
            }

            // The score view is refreshed every frame with the clamped total, even when nothing
            // changed.
            _score.Score = _totalScore;
            _score.UpdateView();
        }

        public bool IsGameEnded
        {
            get { return _isGameEnded; }
        }

        public bool IsGamePaused
        {
            // _isGamePaused is not declared here, so it comes from BaseGameManager.
            get { return _isGamePaused; }
        }

        protected override void OnCountDownCompleted()
        {
            _timer.StartTimer();
            FindObjectOfType<ClawController>().IsGameStarted = true;
            FindObjectOfType<ObjectSpawner>().IsGameStarted = true;
        }

        public void AddScore(int score)
        {
            // Points are scaled by 9. Negative inputs lower the total, which is floored at 0, but
            // the scoring system still receives the unclamped amount. For example, with a total of
            // 18, AddScore(-5) passes -45 on and the total becomes 0.
            int finalScore = score * 9;
            _totalScore += finalScore;

            if (_totalScore < 0)
            {
                _totalScore = 0;
            }

            _scoringSystem.AddScore(finalScore);
            // A fall in the fraction is ignored by UIStarTracker.UpdateSlider, so the slider never
            // moves back.
            _starTracker.UpdateSlider((float)_scoringSystem.Score / (float)_maxScore);
        }

        public void ModifyTimer(float seconds)
        {
            // Zero and negative values go to DecreaseTimer as positive amounts. For example, -5
            // calls DecreaseTimer(5), and 0 calls DecreaseTimer(0).
            if (seconds > 0)
            {
                _timer.IncreaseTimer(seconds);
            }
            else
            {
                _timer.DecreaseTimer(-seconds);
            }
        }

        public void PlayAdditionalSFX(AudioDetail audio)
        {
            // Only one extra sound plays at a time: a new one stops the previous one, and null is
            // ignored.
            if (audio != null)
            {
                if (_currentAudio != null)
                {
                    Singleton<AudioManager>.Instance.StopSFX(_currentAudio);
                }

                _currentAudio = audio;
                Singleton<AudioManager>.Instance.PlaySFX(_currentAudio, false);
            }
        }

        protected override void OnPaused()
        {
            base.OnPaused();
        }

        protected override void OnResumed()
        {
            base.OnResumed();
        }

        private void ShowResult()
        {
            // Silences the warning tick, forces the label to "0", and opens the result panel with
            // the scoring system's score and star count.
            Singleton<AudioManager>.Instance.StopSFX(_injuryTime);
            _isGameEnded = true;
            _UITimer.text = "0";
            ShowResultPanel(_scoringSystem.Score, _scoringSystem.GetStar());
        }

        private void TogglePause()
        {
            // Flips pause through the base class hooks, based on the inherited pause flag.
            if (_isGamePaused)
            {
                OnResumed();
            }
            else
            {
                OnPaused();
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _fieldBackground = null;
            _timer = null;
            _score = null;
            _starTracker = null;
            _UITimer = null;
            _defaultConfiguration = null;
            _clawHolder = null;
            _objectA = null;
            _objectB = null;
            _objectPenaltyA = null;
            _objectPenaltyB = null;
            _injuryTime = null;
            _scoringSystem = null;
            _levelConfiguration = null;
            _currentAudio = null;
            _instance = null;
        }
    }
}
