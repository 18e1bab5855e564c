/*
 * Runs a timed round in which hammers and food items spawn at shuffled spawn points. The player
 * taps them, and the manager tracks score, lives and the result. Awake reads a LevelConfiguration,
 * falling back to the serialized default, and uses it to fill the prefab arrays, the background,
 * the player, the timer duration and the scoring limits. OnStart then builds the per-type spawn
 * countdowns. OnCountDownCompleted enables play, spawns the VFX and starts the timer. Every Update
 * while Enabled runs the low-time beeps, the spawning and tap detection. Spawned items call back
 * into the public score, life and effect methods. The round ends through ShowResult, either when
 * the timer completes or when deaths reach the life count.
 */
using UnityEngine;
using GARRETRA.Utility;
using UnityEngine.UI;
using com.kleberswf.lib.core;

namespace GARRETRA.MiniGame.WhackAHammer
{
    [RequireComponent(typeof(WhackAHammerScoringSystem))]
    [RequireComponent(typeof(Timer))]
    public class GameManager : BaseGameManager
    {
        [SerializeField]
        [Header("Level Configuration")]
        private LevelConfiguration _defaultConfiguration;
        // camera
        [SerializeField]
        private Camera _minigameCamera;

        // spawnmanagers
        [SerializeField]
        [Header("Spawn Manager")]
        private Transform[] _spawnPoints;
        [SerializeField]
        private Transform _playerPosition;
        /// <summary>
        /// Holds one spawn interval in seconds per hammer type. SetScoring reads the first five
        /// entries, and each entry i spawns _avoidObjects[i].
        /// </summary>
        [SerializeField]
        private float[] _hammerSpawnTimer = new float[5];
        [SerializeField]
        private float _foodSpawnTimer;

        // world 
        [SerializeField]
        [Header("World")]
        private Canvas _gameWorldCanvas;
        [SerializeField]
        private DefaultScoreView _scoreView;
        [SerializeField]
        private Text _UITimer;
        [SerializeField]
        private Image _backgroundHolder;
        [SerializeField]
        private Image _tutorialHolder;
        [SerializeField]
        private GameObject _VFXHolder;

        [SerializeField]
        [Header("Sound Effects")]
        private AudioDetail _timeUpSFX;

        // FX and sound
        [SerializeField]
        private AudioDetail _hammerHitPlayerSFX;
        [SerializeField]
        private AudioDetail _hammerSwatSFX;
        [SerializeField]
        private AudioDetail _hammerDestroyedSFX;
        [SerializeField]
        private AudioDetail _foodHitPlayerSFX;
        [SerializeField]
        private AudioDetail _foodSwatSFX;
        [SerializeField]
        private AudioDetail _foodDestroyedSFX;

        // spawnables
        private GameObject[] _avoidObjects;
        private GameObject[] _catchObjects;
        private GameObject[] _VFXObjects;

        // scoring
        private WhackAHammerScoringSystem _scoringSystem;

        private Timer _timer;

        /// <summary>
        /// Counts down between time-up beeps during the last seconds of the round.
        /// </summary>
        private float _secondsCounter = 1;

        // instance
        private static GameManager _instance;

        // input pos
        private Vector2 _inputPos;
        private Vector3 _playerPos;

        // raycast piss
        private RaycastHit2D _hitInfo;

        // hammer count
        private int[] _hammerCount = new int[5];
        private bool _countDownCompleted;
        private bool _gameCompleted;
        private bool _isResultShown;

        /// <summary>
        /// Holds the live countdown for each spawn slot. The first slots mirror _hammerSpawnTimer,
        /// and when food exists, one extra last slot tracks food.
        /// </summary>
        private float[] _spawnTimerTemp;
        private float _duration;

        /// <summary>
        /// With the default of 2, the game is over once ReduceLife has been called twice.
        /// </summary>
        private int _playerLife = 2;
        private int _deathCount;

        #region <Index>
        /// <summary>
        /// Points at the entry in _spawnPoints that the next spawn will use.
        /// </summary>
        int _sidx = 0;
        #endregion

        private Player _player;

        #region <Property>
        public static GameManager Instance { get { return _instance; } }

        /// <summary>
        /// Play logic runs only when all of these hold: the timer is active, the game is not
        /// paused, the tutorial panel is hidden, the countdown has finished, and the round has not
        /// ended by completion or by deaths.
        /// </summary>
        public bool Enabled { get { return _timer.IsActive && !_isGamePaused && !_tutorial.Panel.activeInHierarchy && _countDownCompleted && !_gameCompleted && !GameOver; } }

        public bool GameOver { get { return _deathCount >= _playerLife; } }

        public int PlayerLife { get { return _playerLife; } set { _playerLife = value; } }

        /// <summary>
        /// Example: with _playerLife 2, this returns 1 after no deaths and 0 after one death.
        /// </summary>
        public int RemainingLife { get { return _playerLife - _deathCount - 1; } }

        public float RemainingTime { get { return _timer.GetCurrentTimer(); } }

        public Vector3 PlayerPos { get { return _playerPos; } set { _playerPos = value; } }
        #endregion
        /// <summary>
        /// Awake method from neutral manager.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            _instance = this;

            // The as-cast yields null when no configuration is set, or when the stored one is not
            // this type. In both cases the default configuration is used instead.
            LevelConfiguration data = GameData.Instance.LevelConfiguration as LevelConfiguration;

            if(data == null)
            {
                data = _defaultConfiguration;
            }

            _duration = data.Duration;

            // SetPoolManager
            _avoidObjects = new GameObject[data.HammerPrefabs.Length];
            // The prefab arrays are copied into fresh arrays, so the manager keeps its own arrays
            // apart from the configuration's.
            System.Array.Copy(data.HammerPrefabs, _avoidObjects, data.HammerPrefabs.Length);
            if (data.FoodPrefabs.Length > 0)
            {
                _catchObjects = new GameObject[data.FoodPrefabs.Length];
                System.Array.Copy(data.FoodPrefabs, _catchObjects, data.FoodPrefabs.Length);
            }
            else
            {
                _catchObjects = new GameObject[0];
            }
            // When no VFX are configured, _VFXObjects stays null, and OnCountDownCompleted checks
            // for that.
            if(data.VFX != null && data.VFX.Length > 0)
            {
                _VFXObjects = new GameObject[data.VFX.Length];
                System.Array.Copy(data.VFX, _VFXObjects, data.VFX.Length);
            }

            _backgroundHolder.sprite = data.Background;
            _player = Instantiate(data.PlayerPrefab, _playerPosition.position, Quaternion.identity).GetComponent<Player>();
            _tutorialHolder.sprite = data.Tutorial;

            // set scoring
            _scoringSystem = GetComponent<WhackAHammerScoringSystem>();
            _timer = GetComponent<Timer>();
            _timer.SetDuration(_duration); 
            // The countdown finishing and deaths reaching the life count both lead to ShowResult.
            _timer.OnCountDownComplete = ShowResult;
            _scoreView.Score = 0;
            _scoreView.UpdateView();
            // This runs after the duration is read, because SetScoring divides the duration by
            // each hammer interval.
            SetScoring();
            // The shuffled order decides where items appear until every point has been used once.
            _spawnPoints = GARRETRA.Utility.ItemGenerator.Shuffle(_spawnPoints);

            _sidx = 0;

            if (_tutorialHolder.sprite == null)
            {
                // With no tutorial sprite, the image is made fully transparent so it shows
                // nothing.
                _tutorialHolder.color = Color.clear;
            }

        }// end of Awake method.

        protected override void OnStart()
        {
            _UITimer.text = (int)_duration + string.Empty;
            if (_catchObjects.Length > 0 && _catchObjects != null)
            {
                // Example: hammer intervals [2,3] with food interval 5 give [2,3,5]. The last slot
                // is the food slot, and the first hammer of each type appears after one full
                // interval.
                _spawnTimerTemp = new float[_hammerSpawnTimer.Length + 1];
                System.Array.Copy(_hammerSpawnTimer, _spawnTimerTemp, _hammerSpawnTimer.Length);
                _spawnTimerTemp[_spawnTimerTemp.Length - 1] = _foodSpawnTimer;
            }
            else
            {
                _spawnTimerTemp = new float[_hammerSpawnTimer.Length];
                System.Array.Copy(_hammerSpawnTimer, _spawnTimerTemp, _hammerSpawnTimer.Length);
            }
            Debug.Log(_spawnTimerTemp.Length);
        }

        /// <summary>
        /// Update method from neutral manager.
        /// </summary>
        protected override void Update()
        {
            base.Update();
            if (Enabled)
            {
                if (_timer.IsActive)
                {
                    _UITimer.text = (int)_timer.GetCurrentTimer() + string.Empty;

                    // Beeps start at 11 seconds left. From then on, a beep plays each time
                    // _secondsCounter drops below zero, once a second, and every half second once
                    // 4 or fewer seconds remain.
                    if(_timer.GetCurrentTimer() <= 11)
                    {
                        _secondsCounter -= Time.deltaTime;
                        if(_secondsCounter < 0)
                        {
                            AudioManager.Instance.PlaySFX(_timeUpSFX, false);

                            if (_timer.GetCurrentTimer() > 4)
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
                for (int i = 0; i < _spawnTimerTemp.Length; i++)
                {
                    // When a slot fires, it is reset to its full interval and any overshoot below
                    // zero is dropped. Several slots can fire in the same frame, and each one
                    // takes the next spawn point.
                    _spawnTimerTemp[i] -= Time.deltaTime;
                    if (_spawnTimerTemp[i] <= 0f)
                    {

                        // When food exists, only the last slot spawns food, and every other slot i
                        // spawns hammer prefab i.
                        if (_catchObjects.Length > 0 && _catchObjects != null)
                        {
                            if (i == _spawnTimerTemp.Length - 1)
                            {
                                // food
                                int rand = Random.Range(0, _catchObjects.Length);
                                SpawnItem(_catchObjects[rand], _spawnPoints[_sidx].position);
                                _spawnTimerTemp[i] = _foodSpawnTimer;
                            }
                            else
                            {
                                // hammers
                                SpawnItem(_avoidObjects[i], _spawnPoints[_sidx].position);
                                _spawnTimerTemp[i] = _hammerSpawnTimer[i];
                                _hammerCount[i]++;
                            }
                        }
                        else
                        {
                            // hammers
                            SpawnItem(_avoidObjects[i], _spawnPoints[_sidx].position);
                            _spawnTimerTemp[i] = _hammerSpawnTimer[i];
                            _hammerCount[i]++;
                        }

                        // IDX
                        ++_sidx;
                        if (_sidx >= _spawnPoints.Length)
                        {
                            _sidx = 0;
                            _spawnPoints = GARRETRA.Utility.ItemGenerator.Shuffle(_spawnPoints);
                        }
                    }
                }
                DetectTouch();
            }

            // This check sits outside the Enabled block because Enabled turns false once GameOver
            // is true. The _isResultShown flag stops the result from being shown again on later
            // frames.
            if(GameOver && !_isResultShown)
            {
                ShowResult();
            }

        }// end of Update method.

        protected override void OnCountDownCompleted()
        {
            // This flag is one of the conditions in Enabled, so spawning and tapping begin only
            // from here on.
            _countDownCompleted = true;
            if (_VFXObjects != null && _VFXObjects.Length > 0)
            {
                for (int i = 0; i < _VFXObjects.Length; i++)
                {
                    GameObject obj = Instantiate(_VFXObjects[i]);
                    // Passing true keeps each effect's world position when it is parented under
                    // the VFX holder.
                    obj.transform.SetParent(_VFXHolder.transform, true);
                }
            }
            _timer.StartTimer();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _defaultConfiguration = null;
            _minigameCamera = null;
            _spawnPoints = null;
            _playerPosition = null;
            _hammerSpawnTimer = null;
            _gameWorldCanvas = null;
            _scoreView = null;
            _UITimer = null;
            _backgroundHolder = null;
            _tutorialHolder = null;
            _VFXHolder = null;
            _timeUpSFX = null;
            _hammerHitPlayerSFX = null;
            _hammerSwatSFX = null;
            _hammerDestroyedSFX = null;
            _foodHitPlayerSFX = null;
            _foodSwatSFX = null;
            _foodDestroyedSFX = null;
            _avoidObjects = null;
            _catchObjects = null;
            _VFXObjects = null;
            _scoringSystem = null;
            _timer = null;
            _spawnTimerTemp = null;
            _hammerCount = null;
            // Clearing the static reference makes Instance return null once this manager is
            // destroyed.
            _instance = null;
        }

        // method for add score
        public void AddScore(int hammerType)
        {
            // call add Score method
            _scoringSystem.AddScore(hammerType);
            // The view only shows a copy of the score, so it has to be updated after every change
            // in the scoring system.
            _scoreView.Score = _scoringSystem.Score;
            _scoreView.UpdateView();
        }// end of AddScore method.

        // method for add score
        public void AddScore()
        {
            // call add Score method
            _scoringSystem.AddScore();
            _scoreView.Score = _scoringSystem.Score;
            _scoreView.UpdateView();
        }// end of AddScore method.

        public void ReduceScore()
        {
            _scoringSystem.ReduceScore();
            _scoreView.Score = _scoringSystem.Score;
            _scoreView.UpdateView();
        }

        public void ReduceLife()
        {
            // Each call brings GameOver closer, and the result is shown on the next Update where
            // GameOver is true.
            _deathCount++;
        }

        public void AddLife()
        {
            _deathCount--;
            // The count is clamped so that extra lives can only undo deaths already counted, never
            // add a surplus.
            if(_deathCount < 0)
            {
                _deathCount = 0;
            }
        }

        //method for call on when hammer swated
        public void PlayOnTap(GameObject fx, Vector3 pos, bool isHammer)
        {
            // spawn fx
            if (fx != null)
            {
                // The effect is optional and is spawned with its prefab rotation at the given
                // position.
                Instantiate(fx, pos, fx.transform.rotation);
            }
            // sound
            if (isHammer)
            {
                AudioManager.Instance.PlaySFX(_hammerSwatSFX, false);
            }
            else
            {
                AudioManager.Instance.PlaySFX(_foodSwatSFX, false);
            }
        }// end of PlayOnTap method.

        // method for call on when hammer destroyed
        public void PlayOnDestroyed(GameObject fx, Vector3 pos, bool isHammer)
        {
            // spawn fx
            if (fx != null)
            {
                Instantiate(fx, pos, fx.transform.rotation);
            }
            // sound
            if (isHammer)
            {
                AudioManager.Instance.PlaySFX(_hammerDestroyedSFX, false);
            }
            else
            {
                // Food that is destroyed saddens the player, while food that reaches the player
                // (see PlayOnHitPlayer) makes it happy.
                _player.ChangeExpression(Player.Expression.Sad);
                AudioManager.Instance.PlaySFX(_foodDestroyedSFX, false);
            }
        }// end of PlayOnDestroyed method.

        // method for call on when an item hits the player
        public void PlayOnHitPlayer(GameObject fx, Vector3 pos, bool isHammer)
        {
            // spawn fx
            if (fx != null)
            {
                Instantiate(fx, pos, fx.transform.rotation);
            }
            // sound
            if (isHammer)
            {
                AudioManager.Instance.PlaySFX(_hammerHitPlayerSFX, false);
            }
            else
            {
                _player.ChangeExpression(Player.Expression.Happy);
                AudioManager.Instance.PlaySFX(_foodHitPlayerSFX, false);
            }
        }// end of PlayOnHitPlayer method.
        
        private void ShowResult()
        {
            _isResultShown = true;
            _timer.StopTimer();
            AudioManager.Instance.StopSFX(_timeUpSFX);
            // The score and star count come from the scoring system, not from the displayed view.
            ShowResultPanel(_scoringSystem.GetResultScore(), _scoringSystem.GetStar());
        }

        private void DetectTouch()
        {
            if (Input.GetMouseButtonDown(0))
            {
                _inputPos = Input.mousePosition;

                // A raycast with a zero direction tests only the clicked world point, so it hits
                // the 2D collider under the pointer. Button 0 also reacts to a first touch,
                // because Unity maps that touch to the mouse by default.
                _hitInfo = Physics2D.Raycast(_minigameCamera.ScreenToWorldPoint(_inputPos), Vector2.zero);

                // if hits something
                if (_hitInfo)
                {
                    Debug.Log("Hit " + _hitInfo.transform.name);

                    // if hit hammer
                    if (_hitInfo.transform.gameObject.GetComponent<Pickables>() != null)
                    {
                        _hitInfo.transform.gameObject.GetComponent<Pickables>().Swatted();
                    }
                }
            }
        }

        private void SetScoring()
        {
            for (int i = 0; i < _hammerCount.Length; i++)
            {
                // The integer cast truncates. For example, a 60-second round with a 7-second
                // interval gives 8 expected hammers of that type.
                _hammerCount[i] = (int)(_duration / _hammerSpawnTimer[i]);
            }
            _scoringSystem.SetMaxScore(_hammerCount);
        }

        // method to spawn item
        private void SpawnItem(GameObject obj, Vector3 pos)
        {
            GameObject spawnedObj = Instantiate(obj, pos, obj.transform.rotation);
            if (spawnedObj != null)
            {
                // Passing true keeps the spawn position when the item is parented to the canvas.
                // The z value is then set to 0 so the item sits on the 2D plane.
                spawnedObj.transform.SetParent(_gameWorldCanvas.transform, true);
                Vector3 adjustPos = new Vector3(spawnedObj.transform.position.x, spawnedObj.transform.position.y, 0);
                spawnedObj.transform.position = adjustPos;
            }
        }

    }// end of GameManager Class.  
}// end of namespace.
