/*
 * Runs one crane-game item from spawn to removal. Start picks a random sprite and its matching
 * pickup sound, and sets up the fade, the animator and the initial facing. Update then ages and
 * fades the item, ping-pongs it along its path, or destroys it once it is hooked. Trigger contacts
 * decide the outcome. A "Player" contact collects the item, adding its score and any timer change
 * through CraneGameManager. A "Claw" contact with an obstacle applies its penalty, plays the hit
 * animation and sets the claw reversing. The spawner must set StartPosition, EndPosition and
 * Checker before Start runs, because Start and every removal path read them.
 */
using GARRETRA.MiniGame.Crane.Classes;
using UnityEngine;
using com.kleberswf.lib.core;

namespace GARRETRA.MiniGame.Crane
{

    public class PickupController : MonoBehaviour
    {
        #region Properties
        
        /// <summary>
        /// Start picks one entry at random. When _additionalSFX is non-empty, the same index also
        /// picks the pickup sound from it, so the two arrays are read in parallel.
        /// </summary>
        [SerializeField]
        private Sprite[] _objectSprite;
        /// <summary>
        /// The score is added to the game total on pickup. A value of 100 or more counts as a star,
        /// which spawns a particle and plays the star sound. A negative value makes the item an
        /// obstacle, and any positive value makes a moving item spin.
        /// </summary>
        [SerializeField]
        private int _score;

        /// <summary>
        /// When true, the item fades out and destroys itself after _maxSecondsInField seconds. Aged
        /// items never call DecreaseItem on the spawner.
        /// </summary>
        [SerializeField]
        private bool _isAged;

        /// <summary>
        /// When true, the item ping-pongs between the start and end positions, and removing it
        /// deactivates the checker. Hitting a moving obstacle clears this flag, which freezes it in
        /// place.
        /// </summary>
        [SerializeField, Header("Movements")]
        private bool _isMoving;

        /// <summary>
        /// Makes Start face the item along its path, and makes MovePickup flip it 180 degrees near
        /// each end.
        /// </summary>
        [SerializeField]
        private bool _shouldRotate;

        /// <summary>
        /// Start fetches the Animator, applies any override controller and resets IsHit only when
        /// this is true.
        /// </summary>
        [SerializeField, Header("Animations")]
        private bool _isAnimated;

        /// <summary>
        /// When true, a "Player" contact changes the game timer by _timeChanged and spawns
        /// _timerEffect text showing that amount.
        /// </summary>
        [SerializeField, Header("Timer Modifier")]
        private bool _isTimerModifier;


        /// <seealso cref="FadeDuration"/>
        [SerializeField]
        private float _maxSecondsInField;

        /// <seealso cref="MaxSecondsInField"/>
        [SerializeField]
        private float _fadeDuration;

        /// <summary>
        /// The number of seconds added to the timer; a negative value subtracts time. Any negative
        /// value makes the item an obstacle, and the sign also chooses the sound in
        /// PlayPickupEffect.
        /// </summary>
        [SerializeField, Tooltip("Time is in seconds")]
        private float _timeChanged;

        /// <summary>
        /// Scales elapsed time inside PingPong, so at 1.0 one leg of the path takes one second, and
        /// at 0.5 it takes two. It also scales the star spin rate.
        /// </summary>
        [SerializeField]
        private float _movementSpeed = 1.0f;

        /// <seealso cref="StarParticle"/>
        [SerializeField]
        private GameObject _starParticle;

        /// <seealso cref="OnCaughtEffect"/>
        [SerializeField]
        private GameObject _onCaughtEffect;

        /// <seealso cref="TimerEffect"/>
        [SerializeField]
        private GameObject _timerEffect;

        /// <seealso cref="AnimationController"/>
        [SerializeField]
        private RuntimeAnimatorController _animationController;

        /// <seealso cref="SFX"/>
        [SerializeField, Header("Pickup SFXs")]
        private PickupSFX _sfx;

        /// <summary>
        /// Indexed in parallel with _objectSprite.
        /// </summary>
        [SerializeField]
        private AudioDetail[] _additionalSFX;

        /// <summary>
        /// Only read in PlayPickupEffect, for objects tagged "Power Up". ClawUp plays the positive
        /// sound, PendulumUp plays the negative one, and any other type plays nothing.
        /// </summary>
        [SerializeField]
        private PowerupType _powerUpType;

        #endregion Properties

        #region Private Variables

        /// <summary>
        /// Stays null when either array is empty, yet it is still passed to PlayAdditionalSFX on
        /// pickup.
        /// </summary>
        private AudioDetail _pickSFX;

        /// <summary>
        /// Found in Start through the GameObject named "SpawnArea". Its DecreaseItem is called when
        /// a non-aged item is removed.
        /// </summary>
        private ObjectSpawner _objectSpawner;

        /// <summary>
        /// Set by a "Player" contact. The next Update, if the game has not ended, destroys the
        /// item.
        /// </summary>
        private bool _isHooked;
        private bool _isAlreadyOld;
        /// <summary>
        /// While true, Update does nothing at all: no aging, fading, moving or hooked destruction.
        /// </summary>
        private bool _isGameEnded;
        /// <summary>
        /// Guards the 180-degree flip so it happens once per visit to an end zone of the path.
        /// </summary>
        private bool _hasRotated;

        /// <summary>
        /// Time spent in the field, compared against _maxSecondsInField and _fadeStartTime.
        /// </summary>
        private float _ageTimer;
        /// <summary>
        /// Accumulated only while moving, and used as the PingPong input.
        /// </summary>
        private float _totalTime;
        /// <summary>
        /// Computed once in Start as _maxSecondsInField minus _fadeDuration. Changing either value
        /// later does not move it.
        /// </summary>
        private float _fadeStartTime;
        private float _fadeTimeRemaining;

        /// <summary>
        /// Both endpoints must be assigned before Start, which uses them for the initial facing.
        /// </summary>
        private Vector3 _startPosition;
        private Vector3 _endPosition;
        /// <summary>
        /// The spawn position, captured at the end of Start. The timer text for a "Player" pickup
        /// is spawned here rather than at the current position.
        /// </summary>
        private Vector3 _initialPosition;

        private Animator _animator;
        
        /// <summary>
        /// Assigned by the spawner. It is deactivated whenever a moving item is removed, so a
        /// moving item needs it set.
        /// </summary>
        private PositionChecker _checker;

        #endregion Private Variables

        #region Getter/Setter

        /// <summary>
        /// Start resets the flag to false, so a value set before Start runs is overwritten.
        /// </summary>
        public bool IsGameEnded
        {
            set
            {
                _isGameEnded = value;
            }
        }

        public PositionChecker Checker
        {
            set
            {
                _checker = value;
            }
        }

        public Vector3 StartPosition
        {
            set
            {
                _startPosition = value;
            }
        }

        public Vector3 EndPosition
        {
            set
            {
                _endPosition = value;
            }
        }

        /// <summary>
        /// For example, _timeChanged of -5 with a score of 0 is an obstacle, while a score of 50
        /// with a time change of 0 is not.
        /// </summary>
        private bool IsAnObstacle
        {
            get
            {
                return _timeChanged < 0.0f || _score < 0;
            }
        }

        /// <summary>
        /// Object's sprite variation
        /// </summary>
        public Sprite[] ObjectSprite
        {
            get
            {
                return _objectSprite;
            }
            set
            {
                _objectSprite = value;
            }
        }
        
        /// <summary>
        /// The fade start is derived from this value only in Start, but Update compares the age
        /// against this field live every frame.
        /// </summary>
        public float MaxSecondsInField
        {
            get
            {
                return _maxSecondsInField;
            }
            set
            {
                _maxSecondsInField = value;
            }
        }

        /// <summary>
        /// Particle to spawn when picked up
        /// </summary>
        public GameObject StarParticle
        {
            get
            {
                return _starParticle;
            }
            set
            {
                _starParticle = value;
            }
        }

        public GameObject OnCaughtEffect
        {
            get
            {
                return _onCaughtEffect;
            }
            set
            {
                _onCaughtEffect = value;
            }
        }

        public GameObject TimerEffect
        {
            get
            {
                return _timerEffect;
            }
            set
            {
                _timerEffect = value;
            }
        }

        public PowerupType PowerUpType
        {
            get
            {
                return _powerUpType;
            }
            set
            {
                _powerUpType = value;
            }
        }

        public int Score
        {
            get
            {
                return _score;
            }
            set
            {
                _score = value;
            }
        }

        public bool IsAged
        {
            get
            {
                return _isAged;
            }
            set
            {
                _isAged = value;
            }
        }

        public bool IsMoving
        {
            get
            {
                return _isMoving;
            }
            set
            {
                _isMoving = value;
            }
        }

        public bool IsAnimated
        {
            get
            {
                return _isAnimated;
            }
            set
            {
                _isAnimated = value;
            }
        }

        public bool IsTimerModifier
        {
            get
            {
                return _isTimerModifier;
            }
            set
            {
                _isTimerModifier = value;
            }
        }

        public float FadeDuration
        {
            get
            {
                return _fadeDuration;
            }
            set
            {
                _fadeDuration = value;
            }
        }

        /// <summary>
        /// Speed of movement
        /// </summary>
        public float MovementSpeed
        {
            get
            {
                return _movementSpeed;
            }
            set
            {
                _movementSpeed = value;
            }
        }

        /// <summary>
        /// Exposes _timeChanged under a different name.
        /// </summary>
        public float TimeModifier
        {
            get
            {
                return _timeChanged;
            }
            set
            {
                _timeChanged = value;
            }
        }

        public PickupSFX SFX
        {
            get
            {
                return _sfx;
            }
            set
            {
                _sfx = value;
            }
        }

        public RuntimeAnimatorController AnimationController
        {
            get
            {
                return _animationController;
            }
            set
            {
                _animationController = value;
            }
        }

        #endregion Getter/Setter

        #region Unity Lifecycle Event
        
        /// <summary>
        /// Must run after the spawner has set the path endpoints, because the facing computed here
        /// depends on them.
        /// </summary>
        void Start()
        {
            // With no sprites, the renderer keeps its current sprite and _pickSFX stays null.
            if (_objectSprite.Length > 0)
            {
                int randSprite = Random.Range(0, _objectSprite.Length);

                GetComponent<SpriteRenderer>().sprite = _objectSprite[randSprite];

                if (_additionalSFX.Length > 0)
                {
                    _pickSFX = _additionalSFX[randSprite];
                }
            }

            // Example: with 10 seconds in the field and a 2-second fade, fading starts at 8
            // seconds, alpha drops from 1 to 0 over the next 2 seconds, and the item is destroyed
            // just after 10 seconds.
            _fadeTimeRemaining = _fadeDuration;
            _ageTimer = 0.0f;
            _totalTime = 0.0f;
            _fadeStartTime = _maxSecondsInField - _fadeDuration;

            // Requires an object named "SpawnArea" that carries an ObjectSpawner.
            _objectSpawner = GameObject.Find("SpawnArea").GetComponent<ObjectSpawner>();

            _isHooked = false;
            _isAlreadyOld = false;

            if (_isAnimated)
            {
                _animator = GetComponent<Animator>();

                if (_animationController != null)
                {
                    _animator.runtimeAnimatorController = _animationController;
                }

                _animator.SetBool("IsHit", false);
            }

            _isGameEnded = false;

            // Vector3.Angle is unsigned (0 to 180), so the sign depends on whether the end is
            // above the start. The result points the item's local y axis toward the end position,
            // added to any rotation it already has. For example, an end straight above gives 0
            // degrees, straight right gives -90, and straight left gives -270.
            if (IsMoving && _shouldRotate)
            {
                // The path starts at lerp 0, inside the end zone, so this flag prevents an
                // immediate flip on the first frame.
                _hasRotated = true;

                Vector3 dirVector = _endPosition - _startPosition;

                float angle = Vector3.Angle(Vector3.right, dirVector);

                if (_endPosition.y > _startPosition.y)
                {
                    transform.Rotate(0.0f, 0.0f, -90.0f + angle);
                }
                else
                {
                    transform.Rotate(0.0f, 0.0f, -90.0f - angle);
                }
            }
            
            // Start does not move the transform, so this is the spawn position.
            _initialPosition = transform.position;
        }

        void Update()
        {
            if (_isGameEnded == false)
            {
                // Destruction happens on the frame after the "Player" contact, which has already
                // added the score.
                if (_isHooked == true)
                {
                    DestroyThis();
                }
                else
                {
                    if (_isAged == true)
                    {
                        _ageTimer += Time.deltaTime;

                        // The strict comparison removes the item on the first frame after the
                        // limit.
                        if (_ageTimer > _maxSecondsInField)
                        {
                            _isAlreadyOld = true;
                        }

                        // The check is true while fade time remains, and alpha is remaining
                        // divided by duration; 1.5 of 2 seconds left gives 0.75. With a zero
                        // duration the ratio is 0/0 (NaN), so no fade is applied.
                        if (_ageTimer >= _fadeStartTime)
                        {
                            bool isFaded = (_fadeTimeRemaining / _fadeDuration) > 0.0f;

                            if (isFaded == true)
                            {
                                // RGB is forced to white, which replaces any existing tint.
                                GetComponent<SpriteRenderer>().color = new Color(1.0f, 1.0f, 1.0f, _fadeTimeRemaining / _fadeDuration);

                                _fadeTimeRemaining -= Time.deltaTime;
                            }
                        }

                        if (_isAlreadyOld == true)
                        {
                            DestroyThis();
                        }
                    }

                    // Destroy is deferred to the end of the frame, so an item destroyed above
                    // still moves on this frame.
                    if (_isMoving)
                    {
                        MovePickup();
                    }
                }
            }
        }

        /// <summary>
        /// Clears references held by the component.
        /// </summary>
        void OnDestroy()
        {
            _objectSprite = null;
            _starParticle = null;
            _onCaughtEffect = null;
            _animationController = null;
            _timerEffect = null;
            _additionalSFX = null;
            _pickSFX = null;
            _objectSpawner = null;
            _animator = null;
            _checker = null;
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            // Looked up on every trigger contact, but only used in the "Claw" branch.
            ClawController claw = FindObjectOfType<ClawController>();

            if (other.gameObject.CompareTag("Player"))
            {
                _isHooked = true;

                CraneGameManager.Instance.AddScore(_score);
                //Play SFX
                CraneGameManager.Instance.PlayAdditionalSFX(_pickSFX);

                // Only scores of 100 or more get the star particle.
                if (_score >= 100)
                {
                    Instantiate(_starParticle, transform.position, Quaternion.identity);
                }

                if (_isTimerModifier)
                {
                    // The timer text appears at the spawn position, not where the item was caught.
                    GameObject instantiatedTimer = Instantiate(_timerEffect, _initialPosition, Quaternion.identity);
                    instantiatedTimer.GetComponent<ModifierText>().ModifierValue = _timeChanged;
                    CraneGameManager.Instance.ModifyTimer(_timeChanged);
                }
            }

            // Removal through DestroyThis also decrements the spawner count for non-aged items.
            if (other.gameObject.CompareTag("Wall"))
            {
                DestroyThis();
            }

            //Check for hitting obstacles
            if (other.gameObject.CompareTag("Claw") && !claw.IsOnReverse)
            {
                if (IsAnObstacle)
                {
                    if (_isMoving)
                    {
                        // Stopping movement freezes the item where it was hit while the hit
                        // animation plays.
                        _isMoving = false;

                        //Play SFX
                        AudioManager.Instance.PlaySFX(_sfx.HitMovingObstacle, false);

                        CraneGameManager.Instance.ModifyTimer(_timeChanged);

                        // Disabling the collider stops further trigger contacts during the delayed
                        // destroy.
                        GetComponent<Collider2D>().enabled = false;
                        GameObject instantiatedTimer = Instantiate(_timerEffect, transform.position, Quaternion.identity);
                        instantiatedTimer.GetComponent<ModifierText>().ModifierValue = _timeChanged;
                        _animator.SetBool("IsHit", true);

                        //Play Animation first before destroying
                        Destroy(gameObject, _animator.GetCurrentAnimatorStateInfo(0).length + 1.0f);

                        // The delayed Destroy bypasses DestroyThis, so the checker is deactivated
                        // here instead.
                        _checker.gameObject.SetActive(false);
                    }
                    else
                    {
                        //Play SFX
                        AudioManager.Instance.PlaySFX(_sfx.HitStaticObstacle, false);

                        _animator.SetBool("IsHit", true);
                        // Disabling the collider prevents repeated hits before the delayed destroy
                        // runs.
                        GetComponent<Collider2D>().enabled = false;

                        CraneGameManager.Instance.ModifyTimer(_timeChanged);

                        GameObject instantiatedTimer = Instantiate(_timerEffect, transform.position, Quaternion.identity);
                        instantiatedTimer.GetComponent<ModifierText>().ModifierValue = _timeChanged;

                        //Play Animation first before destroying
                        Destroy(gameObject, _animator.GetCurrentAnimatorStateInfo(0).length + 1.0f);
                    }

                    // Also needed because the delayed Destroy bypasses DestroyThis. Non-aged
                    // obstacles still decrement the spawner count.
                    if (!_isAged)
                    {
                        _objectSpawner.DecreaseItem();
                    }

                    claw.IsOnReverse = true;
                }
                else
                {
                    // Unity's object-to-bool conversion is true only for an existing,
                    // not-destroyed Animator. Non-obstacles touched by the claw just play the hit
                    // state.
                    if (!!_animator)
                    {
                        _animator.SetBool("IsHit", true);
                    }
                }
            }
        }

        #endregion Unity Lifecycle Event

        #region Methods

        /// <summary>
        /// Spawns the caught effect and plays exactly one sound, checked in order. A score of 100
        /// or more plays the star sound. A "Power Up" tag plays a sound by type. Otherwise a
        /// non-timer item plays GetObject, and a timer modifier plays the positive sound when its
        /// time change is above zero. A timer modifier with 0 or a negative time change plays
        /// HitStaticObstacle.
        /// </summary>
        public void PlayPickupEffect()
        {
            Instantiate(_onCaughtEffect, transform.position, Quaternion.identity);

            if (_score >= 100)
            {
                //Play SFX
                AudioManager.Instance.PlaySFX(_sfx.GetStar, false);
            }
            else if (gameObject.CompareTag("Power Up"))
            {
                if (_powerUpType == PowerupType.ClawUp)
                {
                    //Play SFX
                    AudioManager.Instance.PlaySFX(_sfx.GetPositivePowerUp, false);
                }
                else if (_powerUpType == PowerupType.PendulumUp)
                {
                    //Play SFX
                    AudioManager.Instance.PlaySFX(_sfx.GetNegativePowerUp, false);
                }
            }
            else
            {
                //Check for other non moving obstacles SFX
                if (!_isTimerModifier)
                {
                    AudioManager.Instance.PlaySFX(_sfx.GetObject, false);
                }
                else
                {
                    if (_timeChanged > 0)
                    {
                        //Play SFX
                        AudioManager.Instance.PlaySFX(_sfx.GetPositivePowerUp, false);
                    }
                    else
                    {
                        //Play SFX
                        AudioManager.Instance.PlaySFX(_sfx.HitStaticObstacle, false);
                    }
                }
            }
        }

        /// <summary>
        /// Can be reached from a hooked Update, from aging, or from a wall contact.
        /// </summary>
        private void DestroyThis()
        {
            if (IsMoving)
            {
                _checker.gameObject.SetActive(false);                
            }

            // The Destroy is deferred, so the spawner decrement below still runs.
            Destroy(gameObject);

            if (!_isAged)
            {
                _objectSpawner.DecreaseItem();
            }
        }

        /// <summary>
        /// Only runs while _isMoving is true and the item is neither hooked nor the game ended.
        /// </summary>
        private void MovePickup()
        {
            _totalTime += Time.deltaTime;

            // PingPong bounces between 0 and 1. At speed 1 and a total time of 1.3, the value is
            // 0.7, so the item is 70% of the way along, returning toward the start.
            float lerpValue = Mathf.PingPong(_totalTime * _movementSpeed, 1.0f);
            transform.position = Vector3.Lerp(_startPosition, _endPosition, lerpValue);

            if (_shouldRotate)
            {
                // The end zones are the outer 10% at each end. The flip fires once on entry, and
                // _hasRotated is re-armed once the item is back in the middle.
                if (lerpValue >= 0.9 || lerpValue <= 0.1)
                {
                    if (!_hasRotated)
                    {
                        transform.Rotate(0.0f, 0.0f, 180.0f);
                        _hasRotated = true;
                    }
                }
                else
                {
                    _hasRotated = false;
                }
            }

            //Check if star then rotate
            if (_score > 0)
            {
                // Any positive score spins the item 150 degrees per second about z, scaled by the
                // movement speed, on top of the path facing.
                Vector3 rotator = new Vector3(0, 0, 150);

                transform.Rotate(rotator * Time.deltaTime * _movementSpeed);
            }
        }

        #endregion Methods
    }
}
