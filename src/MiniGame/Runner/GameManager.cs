/*
 * Runs one round of the runner mini-game: it sets the level up, starts the track scrolling, turns
 * collisions into score or game over, and ends with a result panel. OnStart applies the level
 * configuration and prepares the track, the score view and the star slider. OnTutorialClosed
 * places the player at the left edge of the view, and OnCountDownCompleted waits for the chaser's
 * entry tween before OnPreGameCompleted sets _isPlay and enables the player. Update then scrolls
 * the track and adds score each frame until a crash, StopScrolling or reaching the finish score
 * ends the run. Finish sets _isFinished and shows the result panel after a 0.5 s delay.
 */
using com.kleberswf.lib.core;
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using GARRETRA.MiniGame.Runner;

namespace GARRETRA.MiniGame.Runner
{
	public class GameManager : BaseGameManager
	{
		/// <summary>
		/// Depth step per lane, used by PlayerController: lane 0 gets z -0.5 and lane 2 gets z
		/// -2.5.
		/// </summary>
		public const float ZPosMultiplier = -1f;
		[Header("Runner")]
		[SerializeField] private float _screenWidth;
		[SerializeField] private int _rowObstacle;
		[SerializeField] private float _tileWidth;
		[SerializeField] private float _scrollSpeed = 100f;
		/// <summary>
		/// Used both as the player's velocity in MovePlayer and as metres per second in the
		/// distance counter.
		/// </summary>
		[SerializeField] private float _playerSpeed = 4f;
		[SerializeField] private float playerOffset = 0f;
		[SerializeField] private int _coinScore = 50;
		/// <summary>
		/// Points per second while playing, scaled by Time.deltaTime, so a 0.5 s frame adds 100.
		/// </summary>
		[SerializeField] private int _moveScore = 200;
		/// <summary>
		/// Used both as the star slider's MaxScore and as the score above which the track is told
		/// to finish.
		/// </summary>
		[SerializeField] private int _finishScore = 1000;

		[SerializeField] private RectTransform _canvasRect;
		[SerializeField] private RectTransform _coinHitHolder;
		[SerializeField] private GameObject[] _obstaclePrefabs;
		[SerializeField] private SpawnPatternCollection _spawnPatternCollection;
		[SerializeField] private UIStarTracker _starTracker;
		[SerializeField] private Text _distanceText;
		[SerializeField] private Sprite[] _backgroundSprites;
		[SerializeField] private DefaultScoreView _score;
		[SerializeField] private LevelConfiguration _defaultConfiguration;
		private NormalScoringSystem _scoringSystem;
		private RunnerTrack _runnerTrack;
		private GameObject _chaser;
		/// <summary>
		/// Cleared by GameOver or StopScrolling; while false, Update steers the player toward the
		/// finish instead of scrolling.
		/// </summary>
		private bool _isScrolling;
		private bool _isPlay;
		private bool _isChaserGaveUp;

		private float _startPlayerPosX;
		private float _distance;
		/// <summary>
		/// Extra start offset from the level configuration, applied only when a chaser exists.
		/// </summary>
		private float _additionalOffset;

		private static GameManager _instance;
		public static GameManager Instance {
			get {
				return _instance;
			}
		}

		public GameObject[] ObstaclePrefabs {
			get {return _obstaclePrefabs;}
			set {_obstaclePrefabs = value;}
		}

		public int RowObstacle {
			get { return _rowObstacle; }
			set { _rowObstacle = value; }
		}

		public float TileWidth {
			get { return _tileWidth; }
			set { _tileWidth = value; }
		}

		protected override void Awake ()
		{
			base.Awake ();
			_scoringSystem = GetComponent<NormalScoringSystem>();
			_instance = this;
		}

		protected override void OnStart() {
			// Must run first, because it gives PlayerController the skeleton and animation names
			// that Run and Idle use.
			SetLevelConfiguration();
			// The player stays disabled, with its buttons not interactable, until
			// OnPreGameCompleted.
			PlayerController.Instance.enabled = false;
			_score.Score = _scoringSystem.Score;
			_score.UpdateView();
			_isScrolling = true;
			_runnerTrack = RunnerTrack.Instance;
			// The callback is set before Init so that tracks made during Init get a background
			// too.
			_runnerTrack.OnNewTrackGenerated = OnNewTrackGenerated;
			_runnerTrack.Init();
			_runnerTrack.SetScrollSpeed(_scrollSpeed);
			_runnerTrack.SetPatternData(_spawnPatternCollection);
			_scoringSystem.MaxScore = _finishScore;
			_starTracker.InitView(_scoringSystem);
			_distanceText.text = "0.0 m";
			_isChaserGaveUp = false;
		}

		protected override void Update () {
			base.Update ();
			if (_isGamePaused) {
				return;
			}
			// With no scrolling, the player is switched off once, centred on the middle lane, and
			// finishes after crossing _screenWidth.
			if (_isScrolling) {
				if (_isPlay) {
					_runnerTrack.UpdatePosition ();
					_scoringSystem.AddScore (_moveScore * Time.deltaTime);
				}
			} else {
				if (PlayerController.Instance.enabled) {
					PlayerController.Instance.enabled = false;
					PlayerController.Instance.MoveCenter ();
				}
				// GameOver has already set _isFinished, so this check only passes when
				// StopScrolling ended the scrolling.
				if (!_isFinished) {
					if (PlayerController.Instance.transform.position.x > _screenWidth) {
						PlayerController.Instance.SetSpeed (0f);
						Finish();
					}
				}
			}

			// Space, or a score above _finishScore, tells the track to finish and sends the chaser
			// back to x -880 over 10 s. GiveUpChaser sets the flag that this check reads, but only
			// once that tween completes.
			if (Input.GetKeyUp (KeyCode.Space) || _scoringSystem.Score > _finishScore) {
				_runnerTrack.Finish ();
				if (!_isChaserGaveUp && _chaser != null)
					_chaser.transform.DOLocalMoveX (-880f, 10f).SetAutoKill (true).OnComplete (new TweenCallback (GiveUpChaser));
			}
			// The distance and score texts freeze once the game has finished or before play
			// starts.
			if (_isFinished)
				return;
			if (!_isPlay)
				return;
			UpdateDistanceText();
			UpdateScoreText();
		}

		protected override void OnTutorialClosed ()
		{
			// The camera x minus aspect × orthographicSize is the left edge of the view. With x 0,
			// aspect 1.78 and size 5 the edge is at about -8.9, and the offsets are added to that.
			Vector3 newPos = Camera.main.transform.position;
			newPos.x -= Camera.main.aspect * Camera.main.orthographicSize;
			newPos.x += playerOffset;
			if (_chaser != null) {
				newPos.x += _additionalOffset;
			}
			PlayerController.Instance.transform.position = newPos;
			PlayerController.Instance.SetPlayerLinePosition ();
			PlayerController.Instance.Renderer.SetActive (true);
		}

		protected override void OnCountDownCompleted () {
			if (_chaser != null) {
				PlayerController.Instance.Renderer.SetActive (true);
				// The chaser runs in to local x -431 over 2 s, and play starts only when that
				// tween completes.
				_chaser.transform.DOLocalMoveX (-431, 2f).SetAutoKill (true).OnComplete (new TweenCallback (OnPreGameCompleted));
			} else {
				PlayerController.Instance.Renderer.SetActive(true);
				OnPreGameCompleted ();
			}
		}

		protected override void OnDestroy () {
			base.OnDestroy ();
			_canvasRect = null;
			_coinHitHolder = null;
			_obstaclePrefabs = null;
			_spawnPatternCollection = null;
			_starTracker = null;
			_distanceText = null;
			_backgroundSprites = null;
			_score = null;
			_defaultConfiguration = null;

			_scoringSystem = null;
			_runnerTrack = null;
			_chaser = null;
			_instance = null;
		}

		private void SetLevelConfiguration() {
			// Any value that is not a LevelConfiguration falls back to the default asset.
			var levelConfValue = GameData.Instance.LevelConfiguration;
			LevelConfiguration levelConf = levelConfValue as LevelConfiguration;
			if (levelConf == null) {
				levelConf = _defaultConfiguration;
			}
			GameObject renderer = Instantiate (levelConf.RunnerRenderer, Vector3.zero, Quaternion.identity);
			renderer.transform.parent = PlayerController.Instance.Renderer.transform;
			renderer.transform.localPosition = levelConf.RendererPosition;
			PlayerController.Instance.SkeletonAnimation = renderer.GetComponent<Spine.Unity.SkeletonAnimation>();
			PlayerController.Instance.RunAnimName = levelConf.RunAnimName;
			PlayerController.Instance.IdleAnimName = levelConf.IdleAnimName;
			if (levelConf.ChaserObject != null) {
				_chaser = GameObject.Instantiate (levelConf.ChaserObject, Vector3.zero, Quaternion.identity);
				// Placed under the canvas and moved to first sibling so it draws behind the other
				// canvas children. It starts at the same x, -880, that it leaves to.
				_chaser.transform.parent = _canvasRect.transform;
				_chaser.transform.localPosition = new Vector3 (-880f, -103f, 0f);
				_chaser.transform.localScale = new Vector3 (.4f, .4f, .4f);
				_chaser.GetComponent<RectTransform> ().SetAsFirstSibling ();
				_additionalOffset = levelConf.AdditionalRunnerOffset;
			}
		}

		private void OnPreGameCompleted() {
			_isPlay = true;
			PlayerController.Instance.enabled = true;
			PlayerController.Instance.Run();
		}

		private void OnNewTrackGenerated(Transform newTrack) {
			// Random.Range with ints excludes the maximum, so any index of the array can be
			// chosen; the array must not be empty.
			Sprite toSpawn = _backgroundSprites[Random.Range(0, _backgroundSprites.Length)];
			newTrack.GetComponent<SpriteRenderer>().sprite = toSpawn;
		}

		public void OnPlayerMove() {
			if (_chaser != null) {
				// The chaser follows the player's new lane one unit above it over 2 s.
				_chaser.transform.DOMoveY(PlayerController.Instance.transform.position.y + 1F, 2F);
			}
		}

		public void OnPlayerCollideObstacle(RunnerObstacle obstacle) {
			if (obstacle.Type == RunnerObstacle.ObstacleType.Coin) {
				obstacle.PlaySFX();
				_scoringSystem.AddScore (_coinScore);
				_score.Score = _scoringSystem.Score;
				_score.UpdateView();
				// The casts make this a float division, so 500 of 1000 gives 0.5 rather than 0.
				_starTracker.UpdateSlider((float)_scoringSystem.Score / (float)_scoringSystem.MaxScore);
				// True keeps the coin's world position when it is moved under the hit holder.
				obstacle.transform.SetParent(_coinHitHolder, true);
				obstacle.GetComponent<Coin>().SetHit(true);
			} else if (obstacle.Type == RunnerObstacle.ObstacleType.Fuel) {
			} else if (obstacle.Type == RunnerObstacle.ObstacleType.ObstacleCrash) {
				obstacle.PlaySFX();
				// Fuel and ObstacleFall hits have no effect; only a crash ends the game.
				GameOver();
			} else if (obstacle.Type == RunnerObstacle.ObstacleType.ObstacleFall) {
				
			}
		}

		private void GameOver() {
			_isScrolling = false;
			PlayerController.Instance.enabled = false;
			Finish ();
		}

		private void GiveUpChaser() {
			_isChaserGaveUp = true;
		}

		private void UpdateDistanceText() {
			_distance += Time.deltaTime * _playerSpeed;
			// Truncated to whole metres: at 4 per second, 2.6 s gives 10.4 and shows "10 m".
			_distanceText.text = ((int)_distance) + " m";
		}

		private void UpdateScoreText() {
			_score.Score = _scoringSystem.Score;
			_score.UpdateView();
			_starTracker.UpdateSlider(_scoringSystem.ScoreFloat / _scoringSystem.MaxScore);
		}

		public void StopScrolling() {
			_isScrolling = false;
		}

		public void MovePlayer () {
			PlayerController.Instance.SetSpeed(_playerSpeed);
		}

		public void Finish() {
			_isFinished = true;
			int finalScore = _scoringSystem.GetResultScore();
			int star = _scoringSystem.GetStar();
			PlayerController.Instance.Idle();
			StartCoroutine(DoShowResultPanel(finalScore,star));
		}

		private IEnumerator DoShowResultPanel(int score, int star) {
			yield return new WaitForSeconds(0.5f);
			ShowResultPanel(score, star);
		}
	}
}
