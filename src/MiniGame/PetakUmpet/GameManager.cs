/*
 * Runs a hide-and-seek round. Awake loads the level configuration, shuffles the hidden items, and
 * sets up the timer and the scoring. When the pre-game countdown ends, the stage is built, its
 * tagged spawn points are shuffled and each item gets a scene instance. Each frame while Enabled,
 * Update sounds the low-time warning, checks taps, and spawns the next item after a random wait
 * unless a HiddenObject has locked spawning through LockSpawn. The result panel opens when time
 * runs out, or one second after the last item is found.
 */
using UnityEngine;
using UnityEngine.UI;

using com.kleberswf.lib.core;
using GARRETRA.Utility;

/*
 * Note: 
 * _spidx = spawn point index (idx)
 * _hoidx = hidden object index (idx)
 */

namespace GARRETRA.MiniGame.PetakUmpet
{
    /// <summary>
    /// Awake and the timer setup fetch both components with GetComponent, so these attributes make
    /// sure they exist on the same object.
    /// </summary>
    [RequireComponent(typeof(Timer))]
    [RequireComponent(typeof(PetakUmpetScoringSystem))]
    public class GameManager : BaseGameManager
    {
        #region SERIALIZABLE FIELDS     
           
        /// <summary>
        /// Used only when GameData's configuration is not this game's LevelConfiguration type.
        /// </summary>
        [SerializeField]
        private LevelConfiguration _defaultConfiguration;
                
        [SerializeField]
        private AudioDetail _timeUpSFX;

        [SerializeField]
        private AudioDetail _foundSFX;

        [SerializeField]
        private ParticleSystem _foundFX;

        [SerializeField]
        private Image _backgroundHolder;
                
        /// <summary>
        /// Serialized, but Awake overwrites it with the configuration's duration.
        /// </summary>
        [SerializeField]
        private float _duration;
               
        [SerializeField]
        private Image _timerHolder;
        
        [SerializeField]
        private Text _UITimer;

        [SerializeField]
        private GameObject _gameField;
        
        #endregion            

        #region PRIVATE FIELDS

        private PetakUmpetScoringSystem _scoringSystem;

        private Timer _timer;

        /// <summary>
        /// Starts as a shuffled copy of the configured prefabs. OnCountDownCompleted replaces every
        /// entry with its scene instance, so the HadFound checks read the live objects.
        /// </summary>
        private HiddenObject[] _hiddenItemPrefabs;

        /// <summary>
        /// Stays unset until the stage is instantiated. SpawnObject walks it in round-robin order.
        /// </summary>
        private GameObject[] _hiddenSpawnPoints;

        private GameObject _stage;

        private RaycastHit2D _hitInfo = default(RaycastHit2D);

        private Vector2 _inputPos = default(Vector2);

        /// <summary>
        /// Until the pre-game countdown ends, Enabled stays false, so nothing spawns and taps score
        /// nothing.
        /// </summary>
        private bool _countDownCompleted;

        private bool _isLocked;
        // Agar results tidak muncul 2x pada Update walaupun semua clue sudah ditemukan
        private bool _resultShown;

        // Spawn Point untuk muncul di console atau semua?
        private string _spawnTag;

        /// <summary>
        /// Seconds until the next warning beep. It starts at 0, so the first beep plays on the
        /// first frame the clock reads 11 or less.
        /// </summary>
        private float _secondsCounter;

        private float _timeRemaining; // Waktu tunggu spawn

        private float _spawnInterval; // Interval spawn checker

        /// <summary>
        /// Rises by exactly one per item, because DetectTouch ignores items already found.
        /// GameCompleted compares it with the item count.
        /// </summary>
        private int _foundCount;

        private int _hoidx;

        private int _spidx;

        #endregion

        #region PUBLIC FIELDS

        private static GameManager _instance;

        /// <summary>
        /// Assigned in Awake. HiddenObject and SpawnPoint read it in their own Update methods.
        /// </summary>
        public static GameManager Instance
        {
            get
            {
                return _instance;
            }
        }

        public bool Enabled
        {
            get
            {
                // Every condition must hold for input, spawning and item movement: the clock is
                // running, the game is not paused, the tutorial panel is hidden, the countdown is
                // over, and items remain.
                return _timer.IsActive && !_isGamePaused && !_tutorial.Panel.activeInHierarchy && _countDownCompleted && !GameCompleted;
            }
        }

        public bool GameCompleted
        {
            get
            {
                // Example: with 6 items, the sixth find makes 6 >= 6 true. That turns Enabled
                // false, which ends both spawning and input.
                return _foundCount >= _hiddenItemPrefabs.Length;
            }
        }

        #endregion

        #region UNITY METHODS

        protected override void Awake()
        {
            base.Awake();

            // CACHE 
            _instance = this;
            _scoringSystem = GetComponent<PetakUmpetScoringSystem>();

            // The as-cast gives null when GameData holds another game's configuration type, which
            // selects the default below.
            LevelConfiguration levelConfiguration = GameData.Instance.LevelConfiguration as LevelConfiguration;
            if (levelConfiguration == null)
                levelConfiguration = _defaultConfiguration;

            _backgroundHolder.sprite = levelConfiguration.Background;
            _duration = levelConfiguration.Duration;
            _stage = levelConfiguration.Stage;

            _hiddenItemPrefabs = new HiddenObject[levelConfiguration.HiddenItems.Length];
            // Copying into a new array means the shuffle and the later swap to instances never
            // touch the asset's own array.
            System.Array.Copy(levelConfiguration.HiddenItems, _hiddenItemPrefabs, levelConfiguration.HiddenItems.Length);
            _hiddenItemPrefabs = ItemGenerator.Shuffle(_hiddenItemPrefabs);

            _spawnTag = levelConfiguration.SpawnTag;
            _scoringSystem.SetScoring(_hiddenItemPrefabs.Length);

            _timer = GetComponent<Timer>();
            _timer.SetDuration(_duration);
            _timer.IsCountDown = true;
            // Running out of time shows the result from here; finding every item reaches it
            // through Update instead.
            _timer.OnCountDownComplete = ShowResult;

            _countDownCompleted = false;
            _resultShown = false;
            _isLocked = false;
        }


        protected override void OnStart()
        {
            _hoidx = 0; // hoidx = hidden object index
            _spidx = 0; // spidx = spawn point index
        }

        protected override void Update()
        {
            base.Update();

            if (Enabled)
            {
                if (_timer.IsActive)
                {
                    // The int cast truncates, so 9.7 seconds left shows as 9.
                    _UITimer.text = ((int)_timer.GetCurrentTimer()) + string.Empty;
                 
                    if (_timer.GetCurrentTimer() <= 11)
                    {
                        _secondsCounter -= Time.deltaTime;
                        if (_secondsCounter < 0)
                        {                            
                            AudioManager.Instance.PlaySFX(_timeUpSFX);                           
                            // Beeps every second while more than 4 seconds remain, then every half
                            // second.
                            if (_timer.GetCurrentTimer() > 4)
                                _secondsCounter = 1f;
                            else
                                _secondsCounter = 0.5f;                                                        
                        }
                    }                    
                }

                DetectTouch();
                // While locked, the wait does not count down, so the next item's random delay
                // starts only after the current one has finished emerging or was found.
                if (!_isLocked)
                {                    
                    _timeRemaining -= Time.deltaTime;
                    if (_timeRemaining <= 0.0f)
                    {
                        SpawnObject();
                        // The float form of Random.Range can return either end, so waits are from
                        // 1 to 3 seconds.
                        _spawnInterval = Random.Range(1.0f, 3.0f);
                        _timeRemaining = _spawnInterval;
                    }
                }                
            }
        

            // The _resultShown flag makes this branch run once, even though GameCompleted stays
            // true on every later frame.
            if (GameCompleted && !_resultShown)
            {
                _resultShown = true;
                // The clock stops, so its running out does not show the result a second time.
                _timer.StopTimer();
                // The string must match the ShowResult method name. The one-second delay lets the
                // last find effect play before the panel appears.
                Invoke("ShowResult", 1f);
            }
        }

        protected override void OnCountDownCompleted()
        {
            _timer.StartTimer();
            _countDownCompleted = true;

            // The stage is placed at the world origin; the next line's tag search runs after this,
            // so the new stage's spawn points are included.
            GameObject stageInstance = Instantiate<GameObject>(_stage, Vector3.zero, Quaternion.identity);
            _hiddenSpawnPoints = GameObject.FindGameObjectsWithTag(_spawnTag);
            _hiddenSpawnPoints = ItemGenerator.Shuffle(_hiddenSpawnPoints);
            stageInstance.transform.SetParent(_gameField.transform);

            for (int i = 0; i < _hiddenItemPrefabs.Length; i++)
            {
                // Each prefab entry is replaced by its own scene instance, so found state and
                // movement belong to that instance.
                _hiddenItemPrefabs[i] = GameObject.Instantiate(_hiddenItemPrefabs[i]);
            }
                        
            _spawnInterval = Random.Range(1.0f, 3.0f);
            // The first item appears between 1 and 3 seconds after the countdown.
            _timeRemaining = _spawnInterval;
        }

        #endregion

        #region PUBLIC METHODS

        public void Pause()
        {
            OnPaused();
        }

        /// <summary>
        /// HiddenObject passes true when an item starts emerging, and false when it finishes or is
        /// found.
        /// </summary>
        public void LockSpawn(bool isLock)
        {
            _isLocked = isLock; // jika _isLocked = true spawn tidak terjadi (terkunci)
        }

        #endregion

        #region PRIVATE METHODS

        private void ShowResult()
        {
            ShowResultPanel(_scoringSystem.GetResultScore(), _scoringSystem.GetStar());
        }

        private void AddScore()
        {
            _scoringSystem.AddScore();
            _foundCount++;
        }

        // MENCARI DAN MENCOCOKKAN BENDA HIDDENITEM DAN YG DIPILIH OLEH USER
        private void DetectTouch()
        {
            if (Input.GetMouseButtonDown(0))
            {
                _inputPos = Input.mousePosition;
                // A zero direction turns the cast into a point test, which hits the 2D collider
                // under the tap.
                _hitInfo = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(_inputPos), Vector2.zero); // cek target lintasan ray
                
                if (_hitInfo) 
                {                    
                    // The HadFound check stops a second tap on a found item from scoring again.
                    if (_hitInfo.transform.gameObject.GetComponent<HiddenObject>() != null && !_hitInfo.transform.gameObject.GetComponent<HiddenObject>().HadFound)
                    {
                        Debug.Log("Found " + _hitInfo.transform.gameObject.name);
                        AddScore();
                        _hitInfo.transform.gameObject.GetComponent<HiddenObject>().FoundThis();
                        AudioManager.Instance.PlaySFX(_foundSFX);
                        if (_foundFX != null)
                        {
                            // Stopping first restarts the effect even while an earlier burst is
                            // still playing.
                            _foundFX.Stop(true);
                            _foundFX.Play(true);
                        }
                    }
                }
            }
        }


        // MENCARI HIDDENITEM DAN SPAWNPOINTNYA
        private void SpawnObject()
        {
            // The skip loop runs only while items remain unfound, so it stops at an unfound one
            // and cannot cycle forever.
            if (!GameCompleted)
                while (_hiddenItemPrefabs[_hoidx].HadFound) // tambah objek apabila hidden item telah ditemukan oleh user
                {
                    _hoidx++;
                    _hoidx %= _hiddenItemPrefabs.Length;
                }

            GameObject spawnPoint = _hiddenSpawnPoints[_spidx];
            // One order below the spawn point draws the item behind it, so it stays hidden until
            // it moves out.
            _hiddenItemPrefabs[_hoidx].SetSortingOrder(spawnPoint.GetComponent<SpawnPoint>().SpawnSortingOrder - 1);            
            _hiddenItemPrefabs[_hoidx].transform.SetParent(spawnPoint.transform);
            // The spawn point then pushes its emerge direction into this item every frame.
            spawnPoint.GetComponent<SpawnPoint>().AttachedHiddenObject = _hiddenItemPrefabs[_hoidx];
            // StartHide activates the item, starts it emerging and locks spawning.
            _hiddenItemPrefabs[_hoidx].StartHide();

            _hoidx++;
            // Both indices wrap around independently. Example: with 5 items and 3 points, item
            // index 4 becomes 0 and point index 2 becomes 0.
            _hoidx %= _hiddenItemPrefabs.Length; 

            _spidx++;
            _spidx %= _hiddenSpawnPoints.Length;
        }
        #endregion
    }
}
