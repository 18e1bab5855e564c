/*
 * Runs a maze round. Awake wires the timer's countdown end to EndGame, registers the static
 * Instance and builds the stage from a LevelConfiguration; OnCountDownCompleted then lets the
 * player move and starts the timer. Goal pickups report through AddGoalItem, and other objects
 * poll GetTimerStatus and IsGameEnded. Each Update refreshes the timer and progress text and ends
 * the round once the target is reached or time runs out, showing the scored result once.
 */
using GARRETRA.MiniGame.AntarBarang;
using GARRETRA.MiniGame.Maze.Class;
using UnityEngine;
using UnityEngine.UI;
using com.kleberswf.lib.core;

namespace GARRETRA.MiniGame.Maze
{
    /// <summary>
    /// SpawnManager was set to spawn objects at following sequence:
    /// 1st : Stage
    /// 2nd : Player
    /// 3rd : Goal
    /// 4th : Pickup
    /// </summary>
    public class MazeGameManager : BaseGameManager
    {
        [SerializeField]
        [Header("Maze Game Manager")]
        private Transform _camera;
        /// <summary>
        /// The Inspector value is replaced in Awake by the configuration's TargetItemCount.
        /// </summary>
        [SerializeField]
        private int _targetItemCount;
        [SerializeField]
        private float _duration = 120;
        [SerializeField]
        private Timer _timer;
        [SerializeField]
        private Text _UITimer; 
        [SerializeField]
        private Text _UIProgress;

        [SerializeField]
        private ProgressBar _progressBar;

        [SerializeField]
        private GameObject _shadowPrefab;

        MazeScoringSystem _scoringSystem;

        /// <summary>
        /// Set by EndGame or by reaching the target; only OnStart clears it.
        /// </summary>
        bool _isGameEnded;
        /// <summary>
        /// Guards ShowResult so the result panel opens once even though Update keeps seeing the
        /// ended state.
        /// </summary>
        bool _isResultShown;
        bool _isInputBlocked;
        bool _isPausePressed;
        public int TargetItemCount => _targetItemCount;
        int _numberOfCaughtItem;
        int _numberOfCatCaught;

        [SerializeField]
        private LevelConfiguration _defaultConfiguration;

        #region Goal Effect
        [SerializeField]
        [Header("Goal Effect")]
        private Image _onGoalPickup;
        [SerializeField]
        private ParticleSystem _onGoalParticleEffect;
        [System.Serializable]
        private struct GoalEffect
        {
            public Sprite Sprite;
            public AudioDetail SoundFX;
        }
        [SerializeField]
        private GoalEffect[] _onGoalPickupEffects;

        #endregion

        #region Tutorial
        [SerializeField]
        [Header("Tutorial")]
        private GameObject _tutorialHolder;
        #endregion

        #region Stages
        [SerializeField]
        [Header("Stages")]
        private LevelGenerator _levelGenerator;
        [SerializeField]
        private SpawnManager _spawnManager;
        #endregion

        #region Indicators
        [SerializeField]
        [Header("Indicators")]
        private Image _firstBuffSlotActive;
        [SerializeField]
        private Image _firstBuffSlotInactive;
        [SerializeField]
        private Image _secondBuffSlotActive;
        [SerializeField]
        private Image _secondBuffSlotInactive;

        /// <summary>
        /// Set in Awake and cleared in OnDestroy; goal items, asteroids and the player read the
        /// manager through it, and with two managers the later Awake wins.
        /// </summary>
        private static MazeGameManager _instance;

        public static MazeGameManager Instance => _instance;

        private bool _showTwoBuff = true;
        public Image FirstBuffSlotActive => _firstBuffSlotActive;
        public Image FirstBuffSlotInactive => _firstBuffSlotInactive;
        public Image SecondBuffSlotActive => _secondBuffSlotActive;
        public Image SecondBuffSlotInactive => _secondBuffSlotInactive;
        public bool IsGamePaused => _isGamePaused;
        /// <summary>
        /// Backed by _isPausePressed, which is true from OnPaused until OnResumed.
        /// </summary>
        public bool IsInputBlocked => _isPausePressed;
        public bool ShowTwoBuff => _showTwoBuff;
        #endregion

        protected override void Awake()
        {
            base.Awake();

            // Assigning replaces any earlier handler, so the end of the countdown calls only
            // EndGame.
            _timer.OnCountDownComplete = EndGame;
            _scoringSystem = GetComponent<MazeScoringSystem>();

            // Instance is set before SetLevelConfiguration, so objects spawned there can already
            // reach it from their own Awake.
            _instance = this;

            SetLevelConfiguration();

            // Stopped here so the goal particles only play when AddGoalItem restarts them.
            _onGoalParticleEffect.Stop();
        }

        protected override void OnStart()
        {
            _timer.SetDuration(_duration);
            _isGameEnded = false;
            _numberOfCaughtItem = 0;
            _numberOfCatCaught = 0;
            // Shows whole seconds before the timer starts, e.g. 120.0 displays as 120.
            _UITimer.text = (int)_duration + string.Empty;
            _isResultShown = false;
            _UIProgress.text = _numberOfCaughtItem + " dari " + _targetItemCount; 
        }

        protected override void Update()
        {
            base.Update();

            if (_timer.IsActive)
            {
                // Rounds the remaining time up, so 12.3 seconds shows 13, and clamps negatives to
                // 0.
                _UITimer.text = (_timer.GetCurrentTimer() > 0 ? Mathf.Ceil(_timer.GetCurrentTimer()) : 0f) + string.Empty;
                _UIProgress.text = _numberOfCaughtItem + " dari " + _targetItemCount;
            }
            

            // Reaching the target ends the round here, independent of the timer.
            if (_numberOfCaughtItem >= _targetItemCount)
            {
                _isGameEnded = true;
            }

            if (_isGameEnded)
            {
                // The timer is stopped before ShowResult reads its remaining time.
                _timer.StopTimer();
                if (!_isResultShown)
                {
                    _isResultShown = true;
                    ShowResult();
                }
            }
        }

        protected override void OnResumed()
        {
            _isPausePressed = false;
            base.OnResumed();
        }

        protected override void OnPaused()
        {
            Singleton<AudioManager>.Instance.PlaySFX("select");
            base.OnPaused();
            _isPausePressed = true;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _camera = null;
            _timer = null;
            _UITimer = null;
            _UIProgress = null;
            _progressBar = null;
            _shadowPrefab = null;
            _defaultConfiguration = null;
            _onGoalPickup = null;
            _onGoalParticleEffect = null;
            _onGoalPickupEffects = null;
            _tutorialHolder = null;
            _levelGenerator = null;
            _spawnManager = null;
            _firstBuffSlotActive = null;
            _firstBuffSlotInactive = null;
            _secondBuffSlotActive = null;
            _secondBuffSlotInactive = null;
            _scoringSystem = null;
            _instance = null;
        }

        public void TogglePause()
        {
            OnPaused();
        }
        public bool GetTimerStatus()
        {
            return _timer.IsActive;
        }

        public void AddGoalItem()
        {
            // The count taken before the increment indexes the effects, so the first pickup uses
            // entry 0 and _onGoalPickupEffects needs at least TargetItemCount entries.
            _onGoalPickup.sprite = _onGoalPickupEffects[_numberOfCaughtItem].Sprite;
            Singleton<AudioManager>.Instance.PlaySFX(_onGoalPickupEffects[_numberOfCaughtItem].SoundFX);
            _numberOfCaughtItem++;

            if( _onGoalPickup.GetComponent<Animator>() != null)
            {
                // Layer -1 with normalized time 0 restarts the state from its beginning on each
                // pickup.
                _onGoalPickup.GetComponent<Animator>().Play("Efek Angka Anim", -1, 0f);
            }
            
            // Stop then Play restarts the particle burst even if the previous one is still
            // running.
            _onGoalParticleEffect.Stop();
            _onGoalParticleEffect.Play();
            // The float cast avoids integer division: 2 of 5 gives 0.4 rather than 0.
            _progressBar.UpdateProgress((float)_numberOfCaughtItem / _targetItemCount);
        }

        public void AddBonusItem()
        {
            // Counted bonus pickups feed the scoring system in ShowResult.
            _numberOfCatCaught++;
        }

        public bool IsGameEnded()
        {
            return _isGameEnded;
        }

        public void EndGame()
        {
            _isGameEnded = true;
        }

        public void FreezeTimer()
        {
            _timer.StopTimer();
        }

        private bool IsAllItemCaught()
        {
            return _numberOfCaughtItem >= _targetItemCount;
        }

        private void ShowResult()
        {
            _UITimer.text = (_timer.GetCurrentTimer() > 0 ? Mathf.Ceil(_timer.GetCurrentTimer()) : 0f) + string.Empty;
            // Remaining time is truncated to int, so 12.7 seconds scores as 12.
            _scoringSystem.CalculateResult(_numberOfCaughtItem, _targetItemCount, _numberOfCatCaught ,IsAllItemCaught(), (int)_timer.GetCurrentTimer());
            ShowResultPanel(_scoringSystem.GetResultScore(), _scoringSystem.GetStar());
        }

        /// <summary>
        /// Set stage background and spawn Stage, Player, Goal and Items
        /// </summary>
        private void SetLevelConfiguration()
        {
            // The as-cast yields null when GameData holds no configuration or one of another type;
            // both cases fall back to _defaultConfiguration.
            LevelConfiguration configuration = Singleton<GameData>.Instance.LevelConfiguration as LevelConfiguration;
            if (configuration == null)
            {
                Debug.Log("Using default configuration");
                configuration = _defaultConfiguration;
            }

            Instantiate(configuration.Player, Vector3.zero, Quaternion.identity);

            // The tracker stays hidden until OnCountDownCompleted shows it.
            Tracker.Instance.HideTracker();

            _levelGenerator.SetLevelConfiguration(configuration);
            _spawnManager.SetSpawnables(configuration);

            _targetItemCount = configuration.TargetItemCount;

            GameObject background = Instantiate(configuration.Background, Vector3.zero, Quaternion.identity);
            // Parenting to the camera makes the background follow it.
            background.transform.parent = _camera;

            GameObject tutorial = Instantiate(configuration.Tutorial, Vector3.zero, Quaternion.identity);
            // Keeping the world position on reparent can change scale, so offsets and scale are
            // reset below to stretch the tutorial over its holder.
            tutorial.transform.SetParent(_tutorialHolder.transform, true);

            if (tutorial.GetComponent<RectTransform>() != null)
            {
                tutorial.GetComponent<RectTransform>().offsetMin = Vector2.zero;
                tutorial.GetComponent<RectTransform>().offsetMax = Vector2.zero;
                tutorial.GetComponent<RectTransform>().localScale = Vector3.one;
            }

            tutorial.transform.localScale = Vector3.one;
            
            if (configuration.Decoration != null)
            {
                Instantiate(configuration.Decoration, Vector3.zero, Quaternion.identity);
            }

            // Alpha 0 hides both images without disabling them.
            if (configuration.Shrink == null || configuration.Expand == null)
            {
                _firstBuffSlotActive.color = new Color(0f, 0f, 0f, 0f);
                _firstBuffSlotInactive.color = new Color(0f, 0f, 0f, 0f);
            }

            if (configuration.UseShadow)
            {
                Instantiate(_shadowPrefab);
            }
        }

        protected override void OnCountDownCompleted()
        {
            // Finds the player spawned in SetLevelConfiguration by its PlayerController type, so
            // Malik and other subclasses match.
            FindObjectOfType<PlayerController>().IsGameStarted = true;
            _timer.StartTimer();

            Tracker.Instance.ShowTracker();
        }
    }
}
