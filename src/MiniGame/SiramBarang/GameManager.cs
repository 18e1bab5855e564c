/*
 * Runs the item-watering level. Awake loads a LevelConfiguration from GameData, or the inspector
 * default, finds item and obstacle spawn points by tag, sets the target score and configures the
 * timer. After the countdown, Update tries every 3 to 5 seconds to spawn an item into a free slot
 * and drops an obstacle above the field. Barang instances read Enabled and call back AddScore and
 * ReduceFieldCount. When the timer runs out, the result panel shows the score and stars from
 * NormalScoringSystem.
 */
using UnityEngine;
using UnityEngine.UI;
using com.kleberswf.lib.core;
using GARRETRA.Utility;

namespace GARRETRA.MiniGame.SiramBarang {

	[RequireComponent(typeof(NormalScoringSystem))]
	[RequireComponent(typeof(Timer))]
	public class GameManager : BaseGameManager {

		[SerializeField, Header("Level Configuration")]
		private LevelConfiguration _defaultConfiguration;
		[SerializeField]
		private int _waterCount;
		[SerializeField]
		private float _scorePerCount;
		[SerializeField]
		private float _duration;

		[SerializeField, Header("SFX")]
		AudioDetail _timeUpSFX;

		[SerializeField, Header("Game")]
		private Text _UITimer;
		[SerializeField]
		private Canvas _gameWorldCanvas;
		[SerializeField]
		private UIStarTracker _starTracker;
		[SerializeField]
		private Image _tutorialHolder;

		private NormalScoringSystem _scoringSystem;
		private Barang[] _spawnedItems;
		private GameObject[] _itemSpawnPoints, _obstacleSpawnPoints, _obstacles;
		private bool[] _isOccupied;
		private int[] _idxPattern;
		private Timer _timer;
		private bool _countDownCompleted, _isResultShown;
		private float _currentScore, _targetScore;
		private float _itemSpawnTimer, _itemSpawnInterval;
		private float _obstacleSpawnTimer, _obstacleSpawnInterval;
		private int _fieldItemCount;
		private int _spawnDirection, _spawnerIdx, _iterator;
		private float _secondsCounter = 1f;

		// Minimum values to ensure we account for all variations
		private float _minX = float.MaxValue, _maxX = float.MinValue, _maxY = float.MinValue, _maxZ = float.MinValue;

		/// <summary>
		/// Set in Awake and cleared in OnDestroy; Barang reaches the manager through it.
		/// </summary>
		private static GameManager _instance;

		// Properties
		public static GameManager Instance {
			get {
				return _instance;
			}
		}

		/// <summary>
		/// Barang stops updating whenever this is false: while paused, while the tutorial panel is
		/// active, before the countdown ends, after the result and once the target score is
		/// reached.
		/// </summary>
		public bool Enabled {
			get {
				return !_isGamePaused && !_tutorial.Panel.activeInHierarchy && _countDownCompleted && !_isResultShown && !GameCompleted;
			}
		}

		public bool GameCompleted {
			get {
				return _currentScore >= _targetScore;
			}
		}

		protected override void Awake() {
			base.Awake();
			_instance = this;

			if (_tutorialHolder.sprite == null) {
				_tutorialHolder.color = Color.clear;
			}

			// A LevelConfiguration passed through GameData takes precedence; the serialized
			// default is used only if it is missing or of another type.
			LevelConfiguration _config = (com.kleberswf.lib.core.Singleton<GameData>.Instance.LevelConfiguration as LevelConfiguration);
			if (_config == null) {
				_config = _defaultConfiguration;
			}

			Instantiate(_config.BackgroundPrefab, Vector3.zero, Quaternion.identity);

			_spawnedItems = _config.ItemPrefabs;
			_obstacles = _config.ObstaclePrefabs;

			_itemSpawnPoints = GameObject.FindGameObjectsWithTag("Respawn");
			_obstacleSpawnPoints = GameObject.FindGameObjectsWithTag("Drop Zone");
			
			// Find the minimum location
			foreach (GameObject barang in _obstacleSpawnPoints) {
				if (barang.transform.position.x < _minX) {
					_minX = barang.transform.position.x;
				}
				
				if (barang.transform.position.x > _maxX) {
					_maxX = barang.transform.position.x;
				}

				if (barang.transform.position.y > _maxY) {
					_maxY = barang.transform.position.y;
				}

				if (barang.transform.position.z > _maxZ) {
					_maxZ = barang.transform.position.z;
				}
			}

			// For example, _scorePerCount 10 and _waterCount 5 give 50, so five fully bloomed
			// items complete the level.
			_targetScore = _scorePerCount * _waterCount;

			_scoringSystem = GetComponent<NormalScoringSystem>();
			_scoringSystem.MaxScore = (int) _targetScore;
			_scoringSystem.ResetScore();

			_starTracker.InitView(_scoringSystem);

			_timer = GetComponent<Timer>();
			_timer.SetDuration(_duration);
			_timer.IsCountDown = true;
			_timer.OnCountDownComplete = ShowResult;

			_UITimer.text = ((int) _duration).ToString();

			_countDownCompleted = false;
			_isResultShown = false;

			// The integer Random.Range excludes its upper bound, so this yields 0 and _iterator is
			// 1.
			_spawnDirection = Random.Range(0, 1);
			if (_spawnDirection > 0) {
				_iterator = -1;
			} else {
				_iterator = 1;
			}

			_itemSpawnInterval = Random.Range(3f, 5f);
			_obstacleSpawnInterval = Random.Range(3f, 5f);
		}

		protected override void OnStart() {
			_currentScore = 0;

			// _idxPattern holds the slot indices in shuffled order and _isOccupied marks which
			// slots hold an item; both are sized to the number of item spawn points.
			_idxPattern = new int[_itemSpawnPoints.Length];
			_isOccupied = new bool[_itemSpawnPoints.Length];
			for (int i = 0; i < _idxPattern.Length; i++) {
				_idxPattern[i] = i;
				_isOccupied[i] = false;
			}
			_idxPattern = ItemGenerator.Shuffle(_idxPattern);
		}

		protected override void OnCountDownCompleted() {
			_timer.StartTimer();
			_countDownCompleted = true;
		}

		protected override void Update() {
			base.Update();

			if (Enabled) {
				if (_timer.IsActive) {
					// Shows whole seconds rounded up, and 0 once time has run out.
					_UITimer.text = (_timer.GetCurrentTimer() <= 0f) ? 0f.ToString() : Mathf.Ceil(_timer.GetCurrentTimer()) + string.Empty;

					// Below 11 seconds a warning sound plays every second, and every half second
					// once 4 seconds or fewer remain.
					if (_timer.GetCurrentTimer() < 11f) {
						_secondsCounter -= Time.deltaTime;
						if (_secondsCounter < 0f) {
							AudioManager.Instance.PlaySFX(_timeUpSFX);

							if (_timer.GetCurrentTimer() > 4f) {
								_secondsCounter = 1;
							} else {
								_secondsCounter = 0.5f;
							}
						}
					}
				}

				//  Barang update
				_itemSpawnTimer += Time.deltaTime;
				if (_itemSpawnTimer > _itemSpawnInterval) {
					// Only one slot is tried per interval, and only while some slot is free.
					if (_fieldItemCount < _itemSpawnPoints.Length) {
						// For example, with four slots and _idxPattern [2, 0, 3, 1], _spawnerIdx 5
						// gives position 1 and so slot 0. An occupied slot still advances
						// _spawnerIdx, so the next interval tries the next slot in the pattern.
						int itemSpawnTempIdx = _spawnerIdx % _idxPattern.Length;
						int itemSpawnIdx = _idxPattern[itemSpawnTempIdx];

						if (!_isOccupied[itemSpawnIdx]) {
							int item = Random.Range(0, _spawnedItems.Length);
							SpawnItem(item, _itemSpawnPoints[itemSpawnIdx].transform.position, itemSpawnIdx);

							_spawnerIdx += _iterator;

							_fieldItemCount++;
						} else {
							_spawnerIdx += _iterator;
						}
					}

					_itemSpawnTimer = 0f;
					_itemSpawnInterval = Random.Range(3f, 5f);
				}

				//  Kerikil update
				_obstacleSpawnTimer += Time.deltaTime;
				if (_obstacleSpawnTimer > _obstacleSpawnInterval) {
					float xPos = Random.Range(_minX, _maxX);
					Vector3 pos = new Vector3(xPos, _maxY, _maxZ);

					int x = Random.Range(0, _obstacles.Length);

					Instantiate(_obstacles[x], pos, Quaternion.identity);

					_obstacleSpawnTimer = 0f;
					_obstacleSpawnInterval = Random.Range(3f, 5f);
				}
			}
		}

		protected override void OnDestroy() {
			base.OnDestroy();

			_defaultConfiguration = null;
			_timeUpSFX = null;
			_UITimer = null;
			_gameWorldCanvas = null;
			_starTracker = null;
			_tutorialHolder = null;
			_scoringSystem = null;
			_spawnedItems = null;
			_itemSpawnPoints = null;
			_obstacleSpawnPoints = null;
			_obstacles = null;
			_isOccupied = null;
			_idxPattern = null;
			_timer = null;
			_instance = null;
		}

		// Public functions
		public void AddScore() {
			_currentScore += _scorePerCount;
			_scoringSystem.AddScore(_scorePerCount);
			// Both values are cast to float so integer division doesn't truncate the fraction; for
			// example, 30 of 50 gives 0.6.
			_starTracker.UpdateSlider((float)_scoringSystem.Score / (float)_scoringSystem.MaxScore);
		}

		public void Pause() {
			OnPaused();
		}

		public void ReduceFieldCount(int idx) {
			_fieldItemCount --;
			// Called by Barang as it is destroyed, with the slot index it was spawned into.
			_isOccupied[idx] = false;
		}

		// Private funcitons
		private void ShowResult() {
			// Set first so Enabled turns false, which stops spawning and all item updates.
			_isResultShown = true;

			AudioManager.Instance.StopSFX(_timeUpSFX);

			// A completed level waits one second before showing the panel; otherwise the panel
			// shows at once and the timer label is forced to 0.
			if (GameCompleted) {
				StartCoroutine(ShowResult(1f));
			} else {
				_UITimer.text = "0";
				ShowResultPanel(_scoringSystem.GetResultScore(), _scoringSystem.GetStar());
			}
		}

		private System.Collections.IEnumerator ShowResult(float waitSeconds) {
			yield return new WaitForSeconds(waitSeconds);
			ShowResultPanel(_scoringSystem.GetResultScore(), _scoringSystem.GetStar());
		}

		private void SpawnItem(int itemIdx, Vector3 pos, int posIdx) {
			GameObject _barangGO = Instantiate(_spawnedItems[itemIdx].gameObject, pos, Quaternion.identity);
			
			if (_barangGO != null) {
				// Parent didnt work for some reason, manually set position here
				_barangGO.transform.SetParent(_gameWorldCanvas.transform, true);
				// Keeps the spawn point's world position after parenting to the canvas, but sets z
				// to 0.
				_barangGO.transform.position = new Vector3(_barangGO.transform.position.x, _barangGO.transform.position.y, 0);

				_barangGO.GetComponent<Barang>().CurrentPos = posIdx;
				// The slot stays occupied until the item calls ReduceFieldCount.
				_isOccupied[posIdx] = true;
			}
		}
	}
}
