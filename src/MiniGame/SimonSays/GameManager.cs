/*
 * Runs a Simon-style memory game in rounds. Once the countdown ends, four character buttons are
 * spawned. SimonSays then appends one random step to _bleeps and replays the whole sequence with
 * Bleep animations while input is blocked, then enables input and starts the per-input timer.
 * OnGameButtonClick checks each click against the step at the same position: a wrong press costs a
 * life, and a fully matched sequence starts the next, longer round. EndGame runs when lives reach
 * zero or the timer's countdown completes, and it maps the score to a star count.
 */
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using com.kleberswf.lib.core;

namespace GARRETRA.MiniGame.SimonSays {

	public class GameManager : BaseGameManager {

		[SerializeField, Header("SFX")]
		private AudioDetail _trueButtonAudio;
		[SerializeField]
		private AudioDetail _falseAudio;

		[SerializeField, Header("Prefabs")]
		private GameObject _janaPrefab;
		[SerializeField]
		private GameObject _malikPrefab;
		[SerializeField]
		private GameObject _gotaPrefab;
		[SerializeField]
		private GameObject _danisPrefab;

		[SerializeField, Header("Views")]
		private ScoreView _scoreView;
		[SerializeField]
		private Text _UITimer;
		[SerializeField]
		private Text _UISteps;
		[SerializeField]
		private Text _UILifes;
		[SerializeField]
		private Text _UINotification;

		[SerializeField, Header("Button Initialization")]
		private Transform _gameField;

		[SerializeField, Header("Jana Initialization")]
		private Vector2 _positionJana;
		[SerializeField]
		private Vector2 _scaleJana;
		[SerializeField]
		private AudioDetail _soundJana;

		[SerializeField, Header("Malik Initialization")]
		private Vector2 _positionMalik;
		[SerializeField]
		private Vector2 _scaleMalik;
		[SerializeField]
		private AudioDetail _soundMalik;

		[SerializeField, Header("Gota Initialization")]
		private Vector2 _positionGota;
		[SerializeField]
		private Vector2  _scaleGota;
		[SerializeField]
		private AudioDetail _soundGota;

		[SerializeField, Header("Danis Initialization")]
		private Vector2 _positionDanis;
		[SerializeField]
		private Vector2  _scaleDanis;
		[SerializeField]
		private AudioDetail _soundDanis;

		[SerializeField, Header("Configurations")]
		private float _durationIn;
		[SerializeField]
		private float _durationStay;
		[SerializeField]
		private float _durationExit;
		[SerializeField]
		private int _duration;
		[SerializeField]
		private int _bleepCount;
		[SerializeField]
		private Timer _timer;
		[SerializeField]
		private int _star1;
		[SerializeField]
		private int _star2;
		[SerializeField]
		private int _star3;

		/// <summary>
		/// One SkeletonGraphic per button, in creation order, so the list index matches the button
		/// index used in _bleeps and by Bleep.
		/// </summary>
		private List<SkeletonGraphic> _gameButtons;
		/// <summary>
		/// The full sequence shown so far. It grows by one entry per round and is never cleared,
		/// while _playerBleeps holds only the entries the player has matched this round.
		/// </summary>
		private List<int> _bleeps;
		private List<int> _playerBleeps;
		private bool _inputEnabled;
		private bool _end;
		private int _lifes = 3;

		/// <summary>
		/// Index 0 to 2 picks Jana, Malik or Gota, and any other value falls through to Danis. Each
		/// listener captures its own index, so a click reports which character was pressed.
		/// </summary>
		private void CreateGameButton(int index) {
			GameObject _buttonGO;

			if (index == 0) {
				_buttonGO = Instantiate(_janaPrefab, Vector2.zero, Quaternion.identity);
				_buttonGO.transform.SetParent(_gameField);
				_buttonGO.transform.localPosition = _positionJana;
				_buttonGO.transform.localScale = _scaleJana;
			} else if (index == 1) {
				_buttonGO = Instantiate(_malikPrefab, Vector2.zero, Quaternion.identity);
				_buttonGO.transform.SetParent(_gameField);
				_buttonGO.transform.localPosition = _positionMalik;
				_buttonGO.transform.localScale = _scaleMalik;
			} else if (index == 2) {
				_buttonGO = Instantiate(_gotaPrefab, Vector2.zero, Quaternion.identity);
				_buttonGO.transform.SetParent(_gameField);
				_buttonGO.transform.localPosition = _positionGota;
				_buttonGO.transform.localScale = _scaleGota;
			} else {
				_buttonGO = Instantiate(_danisPrefab, Vector2.zero, Quaternion.identity);
				_buttonGO.transform.SetParent(_gameField);
				_buttonGO.transform.localPosition = _positionDanis;
				_buttonGO.transform.localScale = _scaleDanis;
			}

			_buttonGO.GetComponent<Button>().onClick.AddListener(
				() => {
					OnGameButtonClick(index);
				}
			);

			// Needs _gameButtons to exist, which OnCountDownCompleted creates just before calling
			// this.
			_gameButtons.Add(_buttonGO.GetComponentInChildren<SkeletonGraphic>());
		}

		private void OnGameButtonClick(int index) {
			if (!_inputEnabled) {
				return;	
			}

			_playerBleeps.Add(index);

			// Reset timer
			_timer.ResetTimer();
			// The timer restarts on every press, so the countdown limits the time between two
			// presses rather than the whole round.
			_UITimer.text = ((int) _timer.GetCurrentTimer()).ToString();

			// The newest press is compared with the sequence entry at the same position; for
			// example, after two correct presses the third is checked against _bleeps[2].
			if (_bleeps[_playerBleeps.Count - 1] != index) {
				// Invalid
				_playerBleeps.RemoveAt(_playerBleeps.Count - 1);

				// The wrong entry has already been removed, so the player retries the same
				// position instead of restarting the sequence.
				_lifes --;
				_UILifes.text = _lifes.ToString();

				AudioManager.Instance.PlaySFX(_falseAudio);

				if (_lifes == 0) {
					EndGame();
				}
				return;
			}

			AudioManager.Instance.PlaySFX(_trueButtonAudio);
			// Without isGenerating the jump is set and idle queued with no waits, so this feedback
			// doesn't hold up the next press.
			StartCoroutine(Bleep(index, false));

			// Add score here
			_scoreView.Score += 10;
			_scoreView.UpdateView();

			if (_bleeps.Count == _playerBleeps.Count) {
				// The simon sequence is complete. Initiate the game again

				_timer.ResetTimer();
				_UITimer.text = ((int) _timer.GetCurrentTimer()).ToString();
				// Stopping the timer keeps it from running out and calling EndGame while the next
				// sequence is being shown.
				_timer.StopTimer();

				StartCoroutine(SimonSays());
			}
		}

		private void EndGame() {
			_timer.StopTimer();
			_inputEnabled = false;

			// Thresholds are checked from the highest down; for example, with 10, 20 and 30 a
			// score of 25 gives 2 stars, and anything below 10 gives 0.
			int star = 0;
			int temp = _scoreView.Score;

			if (temp >= _star3) {
				star = 3;
			} else if (temp >= _star2) {
				star = 2;
			} else if (temp >= _star1) {
				star = 1;
			}

			ShowResultPanel(temp, star);
		}

		private IEnumerator SimonSays() {
			_UINotification.text = "Hafalkan urutannya yaa";

			// Input is blocked before the new step is added, so clicks during playback are ignored
			// by OnGameButtonClick.
			_inputEnabled = false;
			SetBleeps();

			yield return new WaitForSeconds(1f);

			// Each step takes _durationIn + _durationStay + _durationExit seconds, and yielding on
			// the nested coroutine keeps the steps from overlapping.
			for (int i = 0; i < _bleeps.Count; i++) {
				// The entire animation
				// Transition from idle to jump, Stay at jump, transition from jump back to idle
				yield return StartCoroutine(Bleep(_bleeps[i], true));
			}
			
			_inputEnabled = true;
			_UINotification.text = "Ulangi urutan tadi";

			// Start countdown for the next input from the player
			_timer.StartTimer();
			_UITimer.text = ((int) _timer.GetCurrentTimer()).ToString();

			yield return null;
		}

		/// <summary>
		/// With isGenerating true this is playback and waits for the transition in, the hold and
		/// the exit; with false it is click feedback and returns without waiting.
		/// </summary>
		private IEnumerator Bleep(int index, bool isGenerating = false) {
			if (isGenerating) {
				// Transition from idle to jump
				yield return new WaitForSeconds(_durationIn);
			}

			if (index == 0) {
				AudioManager.Instance.PlaySFX(_soundJana);

				// The jump plays once on track 0 and a looping idle is queued behind it, so the
				// character returns to idle on its own.
				_gameButtons[index].AnimationState.SetAnimation(0, "jump happy cepet", false);
				if (isGenerating) {
					// Stay at jump
					yield return new WaitForSeconds(_durationStay);
				}
				_gameButtons[index].AnimationState.AddAnimation(0, "idle", true, 0f);
			} else if (index == 1) {
				AudioManager.Instance.PlaySFX(_soundMalik);

				_gameButtons[index].AnimationState.SetAnimation(0, "jump happy", false);
				if (isGenerating) {
					// Stay at jump
					yield return new WaitForSeconds(_durationStay);
				}
				_gameButtons[index].AnimationState.AddAnimation(0, "idle biasa", true, 0f);
			} else if (index == 2) {
				AudioManager.Instance.PlaySFX(_soundGota);

				_gameButtons[index].AnimationState.SetAnimation(0, "gota happy jump", false);
				if (isGenerating) {
					// Stay at jump
					yield return new WaitForSeconds(_durationStay);
				}
				_gameButtons[index].AnimationState.AddAnimation(0, "idle biasa", true, 0f);
			} else {
				AudioManager.Instance.PlaySFX(_soundDanis);

				_gameButtons[index].AnimationState.SetAnimation(0, "jump", false);
				if (isGenerating) {
					// Stay at jump
					yield return new WaitForSeconds(_durationStay);
				}
				_gameButtons[index].AnimationState.AddAnimation(0, "idle", true, 0f);
			}

			if (isGenerating) {
				// Animation jump to idle
				yield return new WaitForSeconds(_durationExit);
			}
		}

		/// <summary>
		/// Also clears the player's input for the new round. _bleepCount is used as the index of
		/// the step just added, which matches _bleeps.Count - 1 when _bleepCount starts at 0.
		/// </summary>
		private void SetBleeps()  {
			_playerBleeps = new List<int>();
			_bleeps.Add(Random.Range(0, 4));

			// From the fourth step on (_bleepCount 3 or more), the new step is rerolled until it
			// differs from the step before it.
			if (_bleepCount - 3 >= 0) {
				int i;
				for (i = _bleepCount - 2; i > _bleepCount - 4; i--) {
					if (_bleeps[i] != _bleeps[_bleepCount - 1]) {
						break;
					}
				}
				
				int index = _bleeps[_bleepCount];
				while(index == _bleeps[_bleepCount - 1]) {
					index = Random.Range(0, 4);
				}

				// Replaces the step just added with the rerolled value, keeping the list length
				// unchanged.
				_bleeps.RemoveAt(_bleepCount);
				_bleeps.Add(index);
			}
			
			// Displays the value before the increment, so with a start of 0 the first round shows
			// 0.
			_UISteps.text = _bleepCount.ToString();
			_bleepCount ++;
		}

		protected override void Awake() {
			base.Awake();

			// Replaces whatever was assigned to _timer in the inspector with the Timer on this
			// object.
			_timer = GetComponent<Timer>();
			
			_scoreView.Score = 0;
			_scoreView.UpdateView();

			_UINotification.text = string.Empty;

			_bleeps = new List<int>();
		}

		protected override void OnStart() {
			base.OnStart();

			_timer.SetDuration(_duration);
			// A timeout while waiting for input ends the game just like losing the last life.
			_timer.OnCountDownComplete = EndGame;
			_UITimer.text = _duration.ToString();
		}

		protected override void OnCountDownCompleted() {
			_UILifes.text = _lifes.ToString();
			_UISteps.text = _bleepCount.ToString();

			// Buttons are created only here, so OnGameButtonClick and Bleep rely on the countdown
			// having finished.
			_gameButtons = new List<SkeletonGraphic>();

			CreateGameButton(0);
			CreateGameButton(1);
			CreateGameButton(2);
			CreateGameButton(3);

			StartCoroutine(SimonSays());
		}

		protected override void Update() {
			base.Update();

			// Only a running timer is redrawn, shown as whole seconds truncated by the int cast.
			if (_timer.IsActive) {
				_UITimer.text = ((int) _timer.GetCurrentTimer()).ToString();
			}
		}

		public void TogglePause() {
			// Chooses between OnResumed and OnPaused from the base class's _isGamePaused flag.
			AudioManager.Instance.PlaySFX("select");
			if (_isGamePaused) {
				OnResumed();
			} else {
				OnPaused();
			}
		}
	}
}
