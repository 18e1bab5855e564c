/*
 * Grows one watered item through sprite stages. Progress rises each frame it is watered and drains
 * without water, at a rate that speeds up the longer it stays dry. Filling a stage's time moves to
 * the next sprite, and draining below zero drops back a stage; passing the last stage calls
 * GameManager.AddScore and removes the item. An item left dry at the first stage wilts after five
 * seconds. Removal fades the sprite and bar, destroys them and frees the spawn slot through
 * ReduceFieldCount.
 */
using UnityEngine;
using DG.Tweening;
using com.kleberswf.lib.core;
using UnityEngine.UI;

namespace GARRETRA.MiniGame.SiramBarang {

	[RequireComponent(typeof(SpriteRenderer))]
	public class Barang : MonoBehaviour {
		[Tooltip("From the lowest to highest evolution")]
		[SerializeField]
		private Sprite[] _itemSprites;
		[SerializeField]
		private SpriteRenderer _renderer;
		/// <summary>
		/// Seconds of watering needed at each stage, indexed by stage like _itemSprites.
		/// </summary>
		[SerializeField]
		private float[] _timeToEvolve;
		[SerializeField]
		private Slider _evolveBar;
		[SerializeField]
		private Image _evolveBarFill;
		[SerializeField]
		private Image _evolveBarBorder;
		[SerializeField]
		private float _fadeDuration;
		[SerializeField]
		private float _dryDuration;
		[SerializeField]
		private float _dryLimit;
		[SerializeField]
		private AudioDetail _onBloomSFX, _onEvolveSFX, _onDevolveSFX;

		/// <summary>
		/// Spawn-slot index set by GameManager.SpawnItem and handed back to ReduceFieldCount when
		/// the item is destroyed.
		/// </summary>
		public int CurrentPos {
			get {
				return _currentLocation;
			}
			set {
				_currentLocation = value;
			}
		}

		private Vector3 _punchScale = new Vector3(2f, 2f, 2f);
		private float _graceTime = 0.3f;
		private float _wiltTime = 5f;
		private float _wateredDuration, _graceTimer, _wiltTimer, _fadeTimer, _dryTimer;
		private int _currentState, _currentLocation;
		private bool _isWatered, _shouldDestroy, _shouldSet, _shouldDevolve, _wiltCountStart;

		private void Start() {
			_wateredDuration = 0;
			_currentState = 0;
			_evolveBar.value = 0;
			_fadeTimer = _fadeDuration;
			_wiltTimer = _wiltTime;
		}

		private void Update() {
			// Growth, drying and fading all pause while GameManager reports the game as not
			// enabled.
			if (GameManager.Instance.Enabled) {
				if (_shouldSet) {
					_renderer.sprite = _itemSprites[_currentState];

					_shouldSet = false;
				}

				if (!_shouldDestroy) {
					// Update the bar
					_evolveBar.value = _wateredDuration / _timeToEvolve[_currentState];
					
					// if isWatered, add the water, start countdown for dryness
					if (_isWatered) {
						// _isWatered is cleared after one frame, so AddWater must be called every
						// frame for growth to continue.
						_wateredDuration += Time.deltaTime;
						_dryTimer = _dryDuration;
						_isWatered = false;
					} else {
						// if not watered, dry timer decreasing
						if (_dryTimer > _dryLimit) {
							_dryTimer -= Time.deltaTime;
						} else {
							_dryTimer = _dryLimit;
						}

						// if the watered duration shows signs of running out, the dry timer is what makes us aware of the limit
						if (_wateredDuration > 0f) {
							// Drain per second is 1 / _dryTimer. With _dryDuration 4 and _dryLimit
							// 1, progress drains at 0.25 per second right after watering and
							// reaches 1 per second after about three dry seconds.
							_wateredDuration -= Time.deltaTime / _dryTimer;
						} else if (_currentState > 0) {
							Devolve();
						} else {
							// start the wilt
							_wiltCountStart = true;
						}
					}

					if (_wateredDuration >= _timeToEvolve[_currentState]) {
						Evolve();
					}
					// If it's not evolving, then check if it's down
					else if (_wateredDuration < 0f) {
						Devolve();
					}

					// Wilting starts only at the first stage with no progress left. AddWater
					// cancels it and resets the five-second timer.
					if (_wiltCountStart) {
						_wiltTimer -= Time.deltaTime;

						if (_wiltTimer <= 0f) {
							DestroyThis();
						}
					}
				} else {
					// Alpha falls linearly from 1 to 0 over _fadeDuration.
					if (_fadeTimer > 0f) {
						_fadeTimer -= Time.deltaTime;

						// Fade out both the sprite and the timer
						_renderer.color = new Color(1f, 1f, 1f, _fadeTimer / _fadeDuration);
						_evolveBarFill.color = new Color(1f, 1f, 1f, _fadeTimer / _fadeDuration);
						_evolveBarBorder.color = new Color(1f, 1f, 1f, _fadeTimer / _fadeDuration);
					} else {
						// Destroy completely
						Destroy(_evolveBar.gameObject);
						Destroy(gameObject);
						// Frees the slot and lowers the field count so GameManager can spawn there
						// again.
						GameManager.Instance.ReduceFieldCount(_currentLocation);
					}
				}
			}
		}

		private void OnDestroy() {
			_itemSprites = null;
			_renderer = null;
			_timeToEvolve = null;
			_evolveBar = null;
			_evolveBarFill = null;
			_evolveBarBorder = null;
			_onBloomSFX = null;
			_onEvolveSFX = null;
			_onDevolveSFX = null;
		}

		private void OnTriggerEnter2D(Collider2D other) {
			// A hit takes one second of progress; if that drops it below zero, the next Update
			// devolves the item.
			if (other.gameObject.CompareTag("Obstacle")) {

				// Reduce the growth bar progress
				_wateredDuration -= 1;

				Destroy(other.gameObject);
			}
		}

		// Public functions
		public void AddWater() {
			// Cancels any wilt countdown and lifts progress back to zero if an obstacle pushed it
			// negative.
			_isWatered = true;
			_wiltCountStart = false;
			_wiltTimer = _wiltTime;
			_graceTimer = _graceTime;

			if (_wateredDuration < 0) {
				_wateredDuration = 0;
			}
		}

		public void InitSprite() {
			// The sprite is applied on the next enabled Update rather than immediately.
			_shouldSet = true;
		}

		private void Evolve() {
			// Going past the last sprite counts as full bloom, so the item scores and starts
			// fading instead of changing sprite. For example, with three sprites, evolving from
			// stage 2 gives 3 and takes the else branch.
			_currentState++;
			if (_currentState < _itemSprites.Length) {
				_renderer.sprite = _itemSprites[_currentState];
				_wateredDuration = 0;

				_shouldSet = true;

				AudioManager.Instance.PlaySFX(_onEvolveSFX);

				transform.DOPunchScale(_punchScale, 0.5f, 0, 0f);
			} else {
				GameManager.Instance.AddScore();
				AudioManager.Instance.PlaySFX(_onBloomSFX);
				DestroyThis();
			}
		}

		private void Devolve() {
			if (_currentState > 0) {
				_currentState --;
				_renderer.sprite = _itemSprites[_currentState];
				// Progress restarts at three quarters of the lower stage's requirement; for
				// example, a requirement of 4 seconds puts it back at 3.
				_wateredDuration = _timeToEvolve[_currentState] * 0.75f;

				_shouldSet = true;

				AudioManager.Instance.PlaySFX(_onDevolveSFX);

				transform.DOPunchScale(_punchScale * -1, 0.5f, 0, 0f);
			} else {
				// At the first stage there is no lower stage, so progress is only capped at zero.
				if (_wateredDuration > 0f) {
					_wateredDuration = 0f;
				}
			}
		}

		private void DestroyThis() {
			// Only sets a flag; Update then fades and destroys the item.
			_shouldDestroy = true;
		}
	}
}
