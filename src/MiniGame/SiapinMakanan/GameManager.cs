/*
 * Runs one round of a falling-food catching game. Awake loads a LevelConfiguration, or the
 * serialized default, into sprites, food prefab pools and the timer length. OnStart then pre-rolls
 * the whole spawn queue and derives the maximum reachable score from it. Once OnCountDownCompleted
 * starts the timer, Update counts down the display and spawns the next queued prefab at a random
 * spawn point every interval. PlayerController reports catches through the static Instance by
 * calling AddScore or AddBonus, which push points into NormalScoringSystem and refresh the score
 * view. When the timer finishes, ShowResult hands the final score and stars to the result panel.
 */
using UnityEngine;
using UnityEngine.UI;
using com.kleberswf.lib.core;
using GARRETRA.Core.DataStore;
using System.Collections.Generic;

namespace GARRETRA.MiniGame.SiapinMakanan
{
	public class GameManager : BaseGameManager
	{
		//LevelConfiguration level config
		[SerializeField]
		[Header("Level Configuration")]
		private LevelConfiguration _defaultConfiguration;

		//How to play
		[SerializeField]
		[Header("Tutorials")]
		private Image _normalExampleHolder;
		[SerializeField]
		private Image _goodExampleHolder;
		[SerializeField]
		private Image _starExampleHolder;
		[SerializeField]
		private Image _badExampleHolder;
		[SerializeField]
		private Image _catcherHolder;

		//Effects
		[Header ("Effects")]
		[SerializeField]
		private ParticleSystem _onComboFX;
		[SerializeField]
		private Image _onComboVFX;

		//Food spawn
		[SerializeField]
		[Header ("Food Prefabs")]
		private int _badFoodScore;
		[SerializeField]
		private int _goodFoodScore;
		[SerializeField]
		private int _normalFoodScore;
		[SerializeField]
		private int _starFoodScore;
		[SerializeField]
		private int _comboScore;
		[SerializeField]
		private float _spawnInterval;
		[SerializeField]
		private Transform[] _foodSpawnPoints;

		//Game world
		[SerializeField]
		[Header ("Game World")]
		private DefaultScoreView _scoreView;
		[SerializeField]
		private Image _backgroundHolder;
		[SerializeField]
		private Text _UITimer;
		[SerializeField]
		private AudioDetail _timeUpSFX;
		[SerializeField]
		private SpriteRenderer _playerRenderer;

		//Temporary update variable
		private List<Food> _foodQueue;
		private Food[] _badFoodPrefab;
		private Food[] _goodFoodPrefab;
		private Food [] _normalFoodPrefab;
		private Food [] _starFoodPrefab;
		private NormalScoringSystem _scoringSystem;
		private Timer _timer;

		//Player sprite
		private Sprite _playerIdle;
		private Sprite _playerPositive;
		private Sprite _playerNegative;
		private Sprite _playerMiss;

		private float _duration;
		private float _spawnTimer;
		/// <summary>
		/// Seconds left until the next warning tick near the end of the round; it starts at 1, so
		/// the first tick comes one second after the display reaches 11.
		/// </summary>
		private float _secondsCounter = 1;
		private bool _countDownCompleted;

		private int _bonusGet;
		/// <summary>
		/// Counts of queued foods per category, indexed 0 bad, 1 good, 2 normal, 3 star, the same
		/// codes AddScore takes.
		/// </summary>
		private int [] _foodCount;
		private int _currentFood;

		private static GameManager _instance;
		public static GameManager Instance { get { return _instance; } }

		/// <summary>
		/// True only while the round is live: timer running, game not paused, tutorial panel hidden
		/// and the opening countdown finished. Spawning here, and input and movement in
		/// PlayerController, all wait on it.
		/// </summary>
		public bool Enabled { get { return _timer.IsActive && !_isGamePaused && !_tutorial.Panel.activeInHierarchy && _countDownCompleted; } }
		public Sprite PlayerIdle { get { return _playerIdle; } }
		public Sprite PlayerPositive { get { return _playerPositive; } }
		public Sprite PlayerNegative { get { return _playerNegative; } }
		public Sprite PlayerMiss { get { return _playerMiss; } }
		public int GoodFoodScore { get { return _goodFoodScore; } }
		public int NormalFoodScore { get { return _normalFoodScore; } }
		public int BadFoodScore { get { return _badFoodScore; } }
		public int StarFoodScore { get { return _starFoodScore; } }
		public int ComboScore { get { return _comboScore; } }

		protected override void Awake ()
		{
			base.Awake();
            _instance = this;

			// The as cast gives null when the stored configuration is missing or of another type,
			// and either case falls back to the Inspector default.
			var lCustomConfiguration = GameData.Instance.LevelConfiguration as LevelConfiguration;
			if (lCustomConfiguration == null)
			{
				Debug.Log("Using default configuration");
				lCustomConfiguration = _defaultConfiguration;
			}

			_duration = lCustomConfiguration.Duration;
			_badFoodPrefab = lCustomConfiguration.BadFoods;
			_goodFoodPrefab = lCustomConfiguration.GoodFoods;
			_normalFoodPrefab = lCustomConfiguration.NormalFoods;
			_starFoodPrefab = lCustomConfiguration.StarFoods;
			_playerRenderer.sprite = lCustomConfiguration.PlayerIdle;
			_playerIdle = lCustomConfiguration.PlayerIdle;
			_playerPositive = lCustomConfiguration.PlayerPositive;
			_playerNegative = lCustomConfiguration.PlayerNegative;
			_playerMiss = lCustomConfiguration.PlayerMiss;
			_backgroundHolder.sprite = lCustomConfiguration.Background;
			_catcherHolder.sprite = lCustomConfiguration.CatcherSprite;
			_normalExampleHolder.sprite = lCustomConfiguration.NormalExample;
			_goodExampleHolder.sprite = lCustomConfiguration.GoodExample;
			_starExampleHolder.sprite = lCustomConfiguration.StarExample;
			_badExampleHolder.sprite = lCustomConfiguration.BadExample;

			_foodCount = new int[4];
			_countDownCompleted = false;
			_timer = GetComponent<Timer> ();
			_timer.SetDuration (_duration);
			// Registers ShowResult as the timer's completion callback, which is what ends the
			// round.
			_timer.OnCountDownComplete = ShowResult;
			_foodQueue = new List<Food>();
			_scoringSystem = GetComponent<NormalScoringSystem>();
		}

		protected override void OnStart ()
		{
			_UITimer.text = ((int) _duration).ToString();
			// The queue must be built before SetScoring, because the maximum score is computed
			// from the counts that GenerateFoodQueue fills in.
			GenerateFoodQueue ();
			SetScoring ();
			_scoreView.Score = 0;
		}

		protected override void Update()
		{
			base.Update();

			if (Enabled)
			{
				if(_timer.IsActive)
				{
					float index = _timer.GetCurrentTimer ();
					_UITimer.text = ((int) index).ToString ();
					// From 11 seconds down the tick sound plays once per second, and from 4
					// seconds down twice per second; e.g. at 10.3 s left the counter resets to 1
					// after each tick, and at 3.8 s to 0.5.
					if(index <= 11)
					{
						_secondsCounter -= Time.deltaTime;
						if(_secondsCounter < 0)
						{
							AudioManager.Instance.PlaySFX(_timeUpSFX);
							if(index > 4)
								_secondsCounter = 1;
							else
								_secondsCounter = 0.5f;
						}
					}
				}
				_spawnTimer += Time.deltaTime;
				if (_spawnTimer >= _spawnInterval)
				{
					// Random.Range with int arguments excludes the upper bound, so the index lies
					// within the spawn point array.
					float indexFood = Random.Range(0, _foodSpawnPoints.Length);
					// Once the queue is used up nothing more spawns, but the spawn timer keeps
					// resetting until the round ends.
					if (_currentFood < _foodQueue.Count)
					{
						Instantiate(_foodQueue[_currentFood], _foodSpawnPoints[(int)indexFood].position, Quaternion.identity);
						_currentFood++;
					}

					_spawnTimer = 0;
				}
			}
		}

		/// <summary>
		/// Sets the flag Enabled requires and starts the round timer, so neither the timer display
		/// nor spawning begin before this runs.
		/// </summary>
		protected override void OnCountDownCompleted()
		{
			_countDownCompleted = true;
			_timer.StartTimer();
		}

		/// <summary>
		/// Clears every reference, including the static instance, so Instance returns null once
		/// this object is destroyed.
		/// </summary>
		protected override void OnDestroy ()
		{
			base.OnDestroy();

			_defaultConfiguration = null;
			_normalExampleHolder = null;
			_goodExampleHolder = null;
			_starExampleHolder = null;
			_badExampleHolder = null;
			_catcherHolder = null;

			_onComboFX = null;
			_onComboVFX = null;

			_foodSpawnPoints = null;

			_scoreView = null;
			_backgroundHolder = null;
			_UITimer = null;
			_timeUpSFX = null;
			_playerRenderer = null;

			_foodQueue = null;
			_badFoodPrefab = null;
			_goodFoodPrefab = null;
			_normalFoodPrefab = null;
			_starFoodPrefab = null;
			_scoringSystem = null;
			_timer = null;

			_playerIdle = null;
			_playerPositive = null;
			_playerNegative = null;
			_playerMiss = null;

			_foodCount = null;

			_instance = null;
		}

		/// <summary>
		/// Plays the select sound, then switches to the opposite pause state through the inherited
		/// pause handlers.
		/// </summary>
		public void TogglePause()
		{
			AudioManager.Instance.PlaySFX("select");
			if (_isGamePaused) {
				OnResumed();
			} else {
				OnPaused();
			}
		}

		/// <summary>
		/// Called when the player's food stack is full. It adds the combo points and restarts the
		/// combo particles from the beginning by stopping them before playing. It also fires the
		/// Show trigger on the combo image's Animator.
		/// </summary>
		public void AddBonus()
		{
			_scoringSystem.AddScore(_comboScore);

			_onComboFX.Stop(true);
			_onComboFX.Play(true);
			_onComboVFX.GetComponent<Animator>().SetTrigger("Show");

			_scoreView.Score = _scoringSystem.Score;
			_scoreView.UpdateView();
		}

		/// <summary>
		/// Codes follow _foodCount: 0 bad, 1 good, 2 normal, 3 star. Any other value adds nothing
		/// but still refreshes the view.
		/// </summary>
		public void AddScore(int foodType)
		{
			switch (foodType) {
			case 0:
				_scoringSystem.AddScore(_badFoodScore);
				break;
			case 1:
				_scoringSystem.AddScore(_goodFoodScore);
				break;
			case 2:
				_scoringSystem.AddScore(_normalFoodScore);
				break;
			case 3:
				_scoringSystem.AddScore(_starFoodScore);
				break;
			default:
				break;
			}

			_scoreView.Score = _scoringSystem.Score;
			_scoreView.UpdateView();
		}

		private void GenerateFoodQueue ()
		{
			// One item per spawn interval over the round, truncated; e.g. 60 s with a 1.5 s
			// interval gives 40 items.
			int lQueueSize = (int) (_duration / _spawnInterval);
			for (int i = 0; i < lQueueSize; i++) {
				// Random.Range(0, 100) yields 0 to 99, so the bands give bad 10%, good 10%, normal
				// 60% and star 20%.
				int result = Random.Range (0, 100);
				if (result < 10) {
					// Each pool needs at least one prefab, since a pool of one or fewer is read at
					// index 0.
					int rand = _badFoodPrefab.Length > 1 ? Random.Range (0, _badFoodPrefab.Length) : 0;
					_foodQueue.Add (_badFoodPrefab [rand]);
					_foodCount [0]++;
				} else if(result < 20) {
					int rand = _goodFoodPrefab.Length > 1 ? Random.Range (0, _goodFoodPrefab.Length) : 0;
					_foodQueue.Add (_goodFoodPrefab [rand]);
					_foodCount [1]++;
				} else if(result < 80) {
					int rand = _normalFoodPrefab.Length > 1 ? Random.Range (0, _normalFoodPrefab.Length) : 0;
					_foodQueue.Add (_normalFoodPrefab [rand]);
					_foodCount [2]++;
				} else {
					int rand = _starFoodPrefab.Length > 1 ? Random.Range (0, _starFoodPrefab.Length) : 0;
					_foodQueue.Add (_starFoodPrefab [rand]);
					_foodCount [3]++;
				}	
			}
		}

		/// <summary>
		/// Sets the scoring system's maximum from the queued counts. Good, normal and star items
		/// count at their scores, bad food is left out, and one combo score is added per four
		/// normal or star items. That division is integer, so 24 normal plus 8 star gives 32 / 4 =
		/// 8 combos, and 33 items also give 8.
		/// </summary>
		private void SetScoring ()
		{
			int GoodScore =_foodCount [1] * _goodFoodScore;
			int NormalScore = _foodCount [2] * _normalFoodScore;
			int StarScore = _foodCount [3] * _starFoodScore;
			float ComboScore = (_foodCount[2] + _foodCount[3])/4 * _comboScore;
			_scoringSystem.MaxScore = GoodScore + NormalScore + StarScore + (int) ComboScore;
		}

		/// <summary>
		/// Forces the display to 0 and stops the timer and the tick sound. It then passes the final
		/// score and star rating to the inherited result panel.
		/// </summary>
		private void ShowResult()
		{
			_UITimer.text = "0";
			_timer.StopTimer();
			AudioManager.Instance.StopSFX(_timeUpSFX);
			ShowResultPanel(_scoringSystem.GetResultScore(), _scoringSystem.GetStar());
		}
	}
}
