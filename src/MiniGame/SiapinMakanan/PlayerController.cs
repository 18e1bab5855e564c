/*
 * Drives the catcher. Arrow keys, or Move and Stop, set direction flags that FixedUpdate turns
 * into a horizontal Rigidbody2D velocity, and trigger contacts with falling food are sorted by
 * tag. Normal and star food score through GameManager and stack on the player in fixed slots; once
 * the slots are full, the next such catch triggers a combo that clears the stack. Bad food scores,
 * slows the player and also clears the stack, while power-ups speed it up. Speed changes come in
 * gears that fade back to the base speed, and per-frame work stops while
 * GameManager.Instance.Enabled is false.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.kleberswf.lib.core; 
using UnityEngine.UI;
using GARRETRA.MiniGame.Maze.Utility;

namespace GARRETRA.MiniGame.SiapinMakanan
{
	public class PlayerController : MonoBehaviour {

		//Camera and canvas
		[SerializeField]
		private Camera _minigameCamera;
		[SerializeField]
		private Canvas _FXCanvas;

		//Player
		[SerializeField]
		private SpriteRenderer _player;
		[SerializeField]
		private float _speed;
		/// <summary>
		/// Seconds a speed change takes to fade back to the base speed.
		/// </summary>
		[SerializeField]
		private float _PUDuration;
		/// <summary>
		/// Seconds left on the current speed change; NormalizeSpeed divides it by _PUDuration to
		/// get the blend weight.
		/// </summary>
		private float _modifierDuration;
		private float _initialSpeed;
		private float _modifiedSpeed;
		/// <summary>
		/// Fractions of the base speed added per gear; negative gears subtract the same fractions.
		/// </summary>
		[SerializeField]
		private float _gearOne = 0.2f;
		[SerializeField]
		private float _gearTwo = 0.4f;
		[SerializeField]
		private float _gearThree = 0.6f;

		[SerializeField]
		private ParticleSystem _onNormalFoodCaughtFX;
		[SerializeField]
		private ParticleSystem _onComboFX;
		[SerializeField]
		private ParticleSystem _onBadFoodCaughtFX;
		[SerializeField]
		private ParticleSystem _onGoodFoodCaughtFX;
		[SerializeField]
		private ParticleSystem _onSwipeFX;
		[SerializeField]
		private GameObject _scoreObjectCaughtPrefab;

		//Sound design
		[SerializeField]
		private AudioDetail _onFoodCaughtSFX;
		[SerializeField]
		private AudioDetail _onBadFoodCaughtSFX;
		[SerializeField]
		private AudioDetail _onGoodFoodCaughtSFX;
		[SerializeField]
		private AudioDetail _onStarFoodCaughtSFX;
		[SerializeField]
		private AudioDetail _onComboSFX;

		//Food position
		[SerializeField]
		private Transform[] _foodPosition;

		//Other variables
		private List<GameObject> _caughtFood;
		private Rigidbody2D _rb;
		private Animator _anim;
		private Sprite _playerIdle;
		private Sprite _playerPositive;
		private Sprite _playerNegative;
		private Sprite _playerMiss;

		private bool _inputDetected = false;
		private bool _moveLeft;
		private bool _moveRight;

		/// <summary>
		/// Current speed gear, kept between -3 and 3; 0 means base speed and no fade running.
		/// </summary>
		private int _speedGear;
		private static PlayerController _instance;

		public static PlayerController Instance { get { return _instance; } }

		// Use this for initialization
		void Awake () 
		{
			_instance = this;
		}

		/// <summary>
		/// Reads sprites from GameManager.Instance, so GameManager must have run its Awake first.
		/// _initialSpeed keeps the Inspector speed as the base that every gear is computed from.
		/// </summary>
		void Start () 
		{
			_rb = GetComponent<Rigidbody2D> ();
			_anim = GetComponent<Animator> ();
			_initialSpeed = _speed;
			_speedGear = 0;

			_caughtFood = new List<GameObject>();

			// Replaces the prefab reference with a scene instance of the swipe particles.
			_onSwipeFX = Instantiate(_onSwipeFX);
			_playerIdle = GameManager.Instance.PlayerIdle;
			_playerPositive = GameManager.Instance.PlayerPositive;
			_playerNegative = GameManager.Instance.PlayerNegative;
			_playerMiss = GameManager.Instance.PlayerMiss;
		}

		void Update () 
		{
			if (GameManager.Instance.Enabled)
			{
				// While a gear is active, the remaining time counts down and speed is blended.
				// When time runs out the gear returns to 0, and one last blend with a weight at or
				// below 0 lands on the base speed; after that this block is skipped.
				if(_speedGear != 0)
				{
					if (_modifierDuration > 0)
					{
						_modifierDuration -= Time.deltaTime;
					}else
					{
						_speedGear = 0;
					}
					NormalizeSpeed();
				}
				Control ();
			}
		}

		void FixedUpdate ()
		{
			if (GameManager.Instance.Enabled)
			{
				// Left wins when both flags are set; flipX is false facing left and true facing
				// right.
				if(_moveLeft)
				{
					_rb.velocity = Vector2.left * _speed;
					_player.flipX = false;
				}  else if(_moveRight)
				{
					_rb.velocity = Vector2.right * _speed;
					_player.flipX = true;
				}else
				{
					_rb.velocity = Vector2.zero;
				}
			}else
			{
				_rb.velocity = Vector2.zero;
			}
		}

		void OnDestroy ()	
		{
			_minigameCamera = null;
			_FXCanvas = null;

			_player = null;

			_onNormalFoodCaughtFX = null;
			_onComboFX = null;
			_onBadFoodCaughtFX = null;
			_onGoodFoodCaughtFX = null;
			_onSwipeFX = null;

			_scoreObjectCaughtPrefab = null;

			_onFoodCaughtSFX = null;
			_onBadFoodCaughtSFX = null;
			_onGoodFoodCaughtSFX = null;
			_onStarFoodCaughtSFX = null;
			_onComboSFX = null;

			_foodPosition = null;

			_caughtFood = null;
			_rb = null;
			_anim = null;

			_playerIdle = null;
			_playerPositive = null;
			_playerNegative = null;
			_playerMiss = null;

			_instance = null;
		}

		void OnTriggerEnter2D (Collider2D other) 
		{
			// Bad food scores code 0 and steps one gear slower, no lower than -3. It also drops
			// every stacked item, so combo progress is lost.
			if (other.gameObject.CompareTag ("Obstacle"))//do something if it's a slower food (obstacle)
			{
				Debug.Log ("Got slower");
				GameManager.Instance.AddScore(0);
				SpawnScoreEffect (transform.position, GameManager.Instance.BadFoodScore);
				_anim.SetTrigger ("GetItem");
				_player.sprite = _playerNegative;
				StartCoroutine (ResetSprite ());
				_onBadFoodCaughtFX.transform.position = transform.position;
				_onBadFoodCaughtFX.Stop (true);
				_onBadFoodCaughtFX.Play (true);
				if (_speedGear > -3)
				{
					_speedGear -= 1;	
				}
				// Gears are computed from the base speed, not the current one; e.g. base 5 at gear
				// -2 gives 5 + 5 * -0.4 = 3 with the default gear values.
				_modifiedSpeed = _initialSpeed + _initialSpeed * Fraction(_speedGear);
				AudioManager.Instance.PlaySFX(_onBadFoodCaughtSFX);
				_speed = _modifiedSpeed;
				_modifierDuration = _PUDuration;
				Destroy (other.gameObject);


				foreach (var item in _caughtFood) {
					Destroy (item);
				}

				_caughtFood.Clear ();
			}

			// Normal food scores first; only then is it either stacked or, with all slots full,
			// turned into a combo.
			if (other.gameObject.CompareTag ("Score Object"))//do something if it's normal food
			{
				Debug.Log ("Got item");
				GameManager.Instance.AddScore(2);
				SpawnScoreEffect (transform.position, GameManager.Instance.NormalFoodScore);
				_onNormalFoodCaughtFX.transform.position = transform.position;
				_onNormalFoodCaughtFX.Stop (true);
				_onNormalFoodCaughtFX.Play (true);
				_player.sprite = _playerPositive;
				StartCoroutine (ResetSprite ());

				if(_caughtFood.Count < _foodPosition.Length)
				{
					_anim.SetTrigger ("GetItem");
					// Removing physics and the collider keeps the stacked item still and stops it
					// triggering again, and parenting makes it move with the player.
					Destroy(other.gameObject.GetComponent<Rigidbody2D>());
					Destroy(other.gameObject.GetComponent<Collider2D>());
					if(other.gameObject.GetComponent<Rotator>() != null)
						Destroy(other.gameObject.GetComponent<Rotator>());

					_caughtFood.Add (other.gameObject);
					// The item that made the list Count long goes into slot Count - 1, e.g. the
					// third item into slot 2.
					other.transform.position = _foodPosition [_caughtFood.Count - 1].position;
					other.transform.localRotation = Quaternion.identity;
					other.transform.SetParent(transform);
					AudioManager.Instance.PlaySFX(_onFoodCaughtSFX);
				}
				else
				{
					AddBonus ();
					AudioManager.Instance.PlaySFX(_onComboSFX);
					StartCoroutine(SpawnComboEffect (transform.position, GameManager.Instance.ComboScore));
					Destroy (other.gameObject);
					_anim.SetTrigger ("GetCombo");
				}
			}

			// A power-up gives no score; it raises the gear by one, up to 3, and restarts the fade
			// timer.
			if (other.gameObject.CompareTag ("Power Up"))//do something if it's a faster food (powerup)
			{
				Debug.Log ("Got faster");
				_anim.SetTrigger ("GetItem");
				_onGoodFoodCaughtFX.transform.position = transform.position;
				_onGoodFoodCaughtFX.Stop (true);
				_onGoodFoodCaughtFX.Play (true);
				_player.sprite = _playerPositive;
				StartCoroutine (ResetSprite ());
				if (_speedGear < 3)
				{
					_speedGear += 1;	
				}
				_modifiedSpeed = _initialSpeed + _initialSpeed * Fraction(_speedGear);
				AudioManager.Instance.PlaySFX(_onGoodFoodCaughtSFX);
				_speed = _modifiedSpeed;
				_modifierDuration = _PUDuration;
				Destroy (other.gameObject);
			}

			// Star food follows the normal food path, using the star score and star sound.
			if (other.gameObject.CompareTag ("Main Point"))//do something if it's super food (star food)
			{
				Debug.Log ("Got star item");
				GameManager.Instance.AddScore(3);
				SpawnScoreEffect (transform.position, GameManager.Instance.StarFoodScore);
				_onNormalFoodCaughtFX.transform.position = transform.position;
				_onNormalFoodCaughtFX.Stop (true);
				_onNormalFoodCaughtFX.Play (true);
				_player.sprite = _playerPositive;
				StartCoroutine (ResetSprite ());

				if(_caughtFood.Count < _foodPosition.Length)
				{
					_anim.SetTrigger ("GetItem");
					Destroy(other.gameObject.GetComponent<Rigidbody2D>());
					Destroy(other.gameObject.GetComponent<Collider2D>());
					if(other.gameObject.GetComponent<Rotator>() != null)
						Destroy(other.gameObject.GetComponent<Rotator>());

					_caughtFood.Add (other.gameObject);
					other.transform.position = _foodPosition [_caughtFood.Count - 1].position;
					other.transform.localRotation = Quaternion.identity;
					other.transform.SetParent(transform);
					AudioManager.Instance.PlaySFX(_onStarFoodCaughtSFX);
				}
				else
				{
					AddBonus ();
					AudioManager.Instance.PlaySFX(_onComboSFX);
					StartCoroutine(SpawnComboEffect (transform.position, GameManager.Instance.ComboScore));
					Destroy (other.gameObject);
					_anim.SetTrigger ("GetCombo");
				}
			}
		}

		private void NormalizeSpeed()
		{
			// The weight is 1 at the moment of the hit, giving the full modified speed, and falls
			// linearly toward the base speed; halfway through _PUDuration the speed is midway
			// between them.
			_speed = Mathf.Lerp(_initialSpeed, _modifiedSpeed, _modifierDuration/_PUDuration);
		}

		/// <summary>
		/// Maps a gear to a signed fraction of the base speed; gears outside -3 to 3, and gear 0,
		/// give 0.
		/// </summary>
		private float Fraction(int gear)
		{
			switch(gear)
			{
				case -1:
					return (_gearOne * -1);
				case -2:
					return (_gearTwo * -1);
				case -3:
					return (_gearThree * -1);
				case 1:
					return _gearOne;
				case 2:
					return _gearTwo;
				case 3:
					return _gearThree;
				default:
					return 0;
			}	
		}

		/// <summary>
		/// Awards the combo through GameManager and destroys the stacked items so the stack starts
		/// empty again.
		/// </summary>
		private void AddBonus()
		{
			GameManager.Instance.AddBonus();
			foreach (var item in _caughtFood) {
				Destroy (item);
			}

			_caughtFood.Clear ();
		}

		private void SpawnScoreEffect (Vector3 pos, int score)
		{
			GameObject instance = Instantiate(_scoreObjectCaughtPrefab);
			Text scoreText = instance.GetComponentInChildren<Text>();
			Debug.Log(score);
			// Always shows a sign, e.g. -5 as "-5" and 0 as "+0".
			scoreText.text = (score < 0 ? "-" : "+") + Mathf.Abs(score);
			// Parenting with worldPositionStays false before setting the world position places the
			// popup at the player inside the effects canvas.
			instance.transform.SetParent(_FXCanvas.transform, false);
			instance.transform.position = pos;
			instance.transform.localScale = Vector3.one;
		}

		/// <summary>
		/// Each call restores the idle sprite one second later, so overlapping catches each
		/// schedule their own reset.
		/// </summary>
		IEnumerator ResetSprite()
		{
			yield return new WaitForSeconds(1f);
			_anim.SetTrigger ("GetItem");
			_player.sprite = _playerIdle;
		}

		IEnumerator SpawnComboEffect (Vector3 pos, int score)
		{
			// The combo popup appears half a second after the catch, following the score popup
			// that the same catch shows at once.
			yield return new WaitForSeconds (0.5f);
			SpawnScoreEffect (pos, score);
		}

		/// <summary>
		/// Key presses set and key releases clear the matching direction flag, so a held key keeps
		/// the player moving until release.
		/// </summary>
		private void Control ()
		{
			if (Input.GetKeyDown("left"))
			{
				Move (0);
			}
			if (Input.GetKeyUp("left"))
			{
				Stop (0);
			}

			if (Input.GetKeyDown("right"))
			{
				Move (1);
			}
			if (Input.GetKeyUp("right"))
			{
				Stop (1);
			}
		}

		/// <summary>
		/// Does nothing when the level provides no miss sprite.
		/// </summary>
		public void PlayMissedAnim()
		{
			if(_playerMiss != null)
			{
				_anim.SetTrigger ("GetItem");
				_player.sprite = _playerMiss;
				StartCoroutine (ResetSprite ());
			}
		}

		/// <summary>
		/// 0 means left and any other value right; Stop clears the same flags by the same rule.
		/// </summary>
		public void Move (int direction)
		{
			if(direction == 0)
			{
				_moveLeft = true;
			}
			else
			{
				_moveRight = true;
			}
		}

		public void Stop (int direction)
		{
			if(direction == 0)
			{
				_moveLeft = false;
			}
			else
			{
				_moveRight = false;
			}
		}
	}
}
