/*
 * Drives the maze player: pointer input steers a 2D rigidbody, timed size and speed buffs change
 * its scale and impulse strength, and two HUD slots show how much of each buff is left. Each frame
 * Update checks with MazeGameManager whether the game still runs, eases the facing toward the
 * input direction, reads input, ticks the buffs and refreshes the indicators. FixedUpdate turns a
 * detected swipe into an impulse, or brakes a moving player toward the swipe's target once input
 * stops. Power-ups call the Activate and TurnOn methods from outside, and once the player is dead
 * the end of the game is requested from the manager.
 */
using com.kleberswf.lib.core;
using GARRETRA.MiniGame.Maze.Class;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GARRETRA.MiniGame.Maze
{
    public class PlayerController : MonoBehaviour
    {
        [SerializeField]
        protected Camera _minigameCamera;
        [SerializeField]
        protected ParticleSystem _swipeFX;
        /// <summary>
        /// World distance a swipe aims to carry the player; StopPlayer's braking is scaled against
        /// it.
        /// </summary>
        [SerializeField]
        protected float _slideDistance;
        /// <summary>
        /// Impulse strength per swipe step; CheckBuffState rewrites it each frame from
        /// initialSpeed.
        /// </summary>
        [SerializeField]
        protected float _speed;

        #region Sound Related Fields
        [SerializeField]
        [Header("SFX")]
        protected SoundFX _playerSFX;
        #endregion

        protected Image _sizeBuffActive;
        protected Image _sizeBuffInactive;
        protected Image _speedBuffActive;
        protected Image _speedBuffInactive;
        protected Rigidbody2D player;
        /// <summary>
        /// Player position relative to the camera, with zero z; it is added to the swipe effect's
        /// position.
        /// </summary>
        protected Vector3 _offset;
        protected Vector3 _initialPlayerPos;
        protected Vector3 _initialInputPos;
        /// <summary>
        /// One slide distance along the input direction from where the player stood when input last
        /// gave a direction; braking ends near this point.
        /// </summary>
        protected Vector3 _targetPlayerPos;
        protected Vector3 _targetInputPos;
        protected Vector3 _direction;
        protected Vector3 _initialScale;
        /// <summary>
        /// Velocity captured at the first braking step of a slide and used as the upper end of the
        /// brake interpolation.
        /// </summary>
        protected Vector2 _currentVelocity;
        protected Buff _shrink;
        protected Buff _expand;
        protected Buff _slow;
        protected Buff _haste;
        /// <summary>
        /// Set by input in Update and consumed by the next FixedUpdate's MovePlayer.
        /// </summary>
        protected bool _isSwipeDetected;
        protected bool _isVelocitySaved;
        /// <summary>
        /// True from the first impulse until StopPlayer or the end of the game zeroes the velocity.
        /// </summary>
        protected bool _isMoving;
        protected bool _shouldBrake;
        protected bool _isGameEnded;
        protected bool _isGameStarted;
        /// <summary>
        /// Whether each HUD slot is counting down; CheckBuffIndicator updates only slots flagged
        /// here.
        /// </summary>
        protected bool _isFirstSlotActive;
        protected bool _isSecondSlotActive;
        protected bool _isDead;
        /// <summary>
        /// Set on obstacle contact. In this class only Start clears it, and ShadowController reads
        /// it for its hit animation.
        /// </summary>
        protected bool _isHittingObstacle;
        protected bool _isParticlePlayed;
        private bool _isEndGameStarted;
        /// <summary>
        /// Baselines taken in Start, from which buffs are measured and to which they are restored.
        /// </summary>
        protected float _initialMaximumDistance;
        protected float _lerpValue;
        protected float _lastTime;
        /// <summary>
        /// Unbuffed impulse strength: slow gives 0.2 times this value and haste 1.5 times.
        /// </summary>
        protected float initialSpeed;

        #region Related Property
        /// <summary>
        /// Write-only. External code starts play by setting it, and from then on CheckProgress
        /// overwrites it each frame with the inverse of the manager's ended state.
        /// </summary>
        public bool IsGameStarted
        {
            set => _isGameStarted = value;
        }

        public bool IsGamePaused => MazeGameManager.Instance.IsGamePaused;

        public bool IsSwipeBlocked => MazeGameManager.Instance.IsInputBlocked;

        public bool IsHittingObstacle => _isHittingObstacle;

        /// <summary>
        /// Read by ShadowController to scale its offset and drive its animator.
        /// </summary>
        public bool IsExpanded => _expand.IsActive;

        public bool IsShrunk => _shrink.IsActive;
        #endregion

        protected virtual void Start()
        {
            if (gameObject == null)
            {
                Instantiate(gameObject);
            }

            // Replaces the serialized reference with a scene clone, so the effect played and moved
            // below is this instance and not the referenced object.
            _swipeFX = Instantiate(_swipeFX);

            // All four buffs start inactive with zero duration.
            _shrink = new Buff(false, 0.0f);
            _expand = new Buff(false, 0.0f);
            _slow = new Buff(false, 0.0f);
            _haste = new Buff(false, 0.0f);

            player = GetComponent<Rigidbody2D>();
            // Scale, slide distance and speed are recorded before any buff changes them, so
            // CheckBuffState can restore them.
            _initialScale = transform.localScale;
            _initialMaximumDistance = _slideDistance;
            initialSpeed = _speed;

            _isSwipeDetected = false;
            _isVelocitySaved = false;
            _isMoving = false;
            _shouldBrake = true;
            _isDead = false;
            _isParticlePlayed = false;
            _isHittingObstacle = false;

            #region Buff Indicator Related
            // The active image's fillAmount shows the buff time left; it starts empty and fully
            // transparent, while the inactive image shows at 0.2 alpha.
            _sizeBuffActive = MazeGameManager.Instance.FirstBuffSlotActive;
            _sizeBuffActive.fillAmount = 0.0f;
            _sizeBuffActive.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
            _sizeBuffInactive = MazeGameManager.Instance.FirstBuffSlotInactive;
            _sizeBuffInactive.color = new Color(1.0f, 1.0f, 1.0f, 0.2f);
            _isFirstSlotActive = false;

            _speedBuffActive = MazeGameManager.Instance.SecondBuffSlotActive;
            _speedBuffActive.fillAmount = 0.0f;
            _speedBuffActive.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
            _speedBuffInactive = MazeGameManager.Instance.SecondBuffSlotInactive;
            _speedBuffInactive.color = new Color(1.0f, 1.0f, 1.0f, 0.2f);
            _isSecondSlotActive = false;
            #endregion
        }

        protected void Update()
        {
            if (_isDead == false)
            {
                // Nothing runs until play has started, and all of it is skipped while the manager
                // blocks input.
                if (_isGameStarted && !IsSwipeBlocked)
                {
                    // Runs first. Once the manager reports the end, _isGameStarted turns false;
                    // the remaining steps still finish this frame and are skipped from then on.
                    CheckProgress();

                    if (player.velocity != new Vector2(0.0f, 0.0f))
                    {
                        // Eases the facing toward the input direction by ten times the frame time,
                        // and only while moving, so a stopped player keeps its heading.
                        transform.up = Vector3.Lerp(transform.up, _direction, Time.deltaTime * 10.0f);
                    }

                    // Hook for subclasses; it is empty here.
                    PlayParticlesAndAnim();

                    Touch();

                    CheckBuffState();

                    CheckBuffIndicator();
                }
            }
            else
            {
                // After death this halves velocity every frame and starts the EndGame coroutine
                // once, so MazeGameManager.EndGame is called once, 1.5 s later.
                player.velocity = player.velocity / 2.0f;
                if (!_isEndGameStarted)
                {
                    _isEndGameStarted = true;
                    StartCoroutine(EndGame());
                }
            }
        }

        protected void FixedUpdate()
        {
            if (_isDead == false && _isGameStarted)
            {
                // A fresh direction on a physics step launches the player again; without one, the
                // braking branch runs.
                if (_isSwipeDetected == true)
                {
                    MovePlayer();
                }
                else if (_isMoving)
                {
                    _shouldBrake = true;

                    // The velocity is captured once per slide, so the brake interpolates from that
                    // fixed value and not from the shrinking current one.
                    if (!_isVelocitySaved)
                    {
                        _currentVelocity = player.velocity;
                        _isVelocitySaved = true;
                    }

                    StopPlayer();
                }
            }

            // Sits outside the start guard, so the player is halted once the game has ended, even
            // though input no longer runs.
            if (_isGameEnded && _isMoving)
            {
                player.velocity = new Vector2(0.0f, 0.0f);
                _isMoving = false;
            }
        }

        protected void LateUpdate()
        {
            if (_isGameStarted)
            {
                // Only x and y are taken, so adding this offset to the effect's position leaves
                // its depth unchanged.
                _offset = new Vector3(transform.position.x - _minigameCamera.transform.position.x,
                                      transform.position.y - _minigameCamera.transform.position.y);

                if (player.velocity != new Vector2(0.0f, 0.0f))
                {
                    // A second easing step each frame, applied after all Update calls.
                    transform.up = Vector3.Lerp(transform.up, _direction, Time.deltaTime * 10.0f);
                }
            }
        }

        protected virtual void OnDestroy()
        {
            _minigameCamera = null;
            _swipeFX = null;
            _sizeBuffActive = null;
            _sizeBuffInactive = null;
            _speedBuffActive = null;
            _speedBuffInactive = null;
            player = null;
        }

        protected virtual void OnTriggerEnter2D(Collider2D other)
        {
            if (other.gameObject.CompareTag("Obstacle"))
            {
                _isHittingObstacle = true;
            }
        }

        protected virtual IEnumerator EndGame()
        {
            yield return new WaitForSeconds(1.5f);

            MazeGameManager.Instance.EndGame();
        }

        protected IEnumerator EndGameAfterSeconds(float seconds)
        {
            // The collider is turned off at once so no triggers arrive during the delay; death,
            // and with it the end sequence in Update, follows after the given seconds.
            gameObject.GetComponent<CircleCollider2D>().enabled = false;

            yield return new WaitForSeconds(seconds);

            _isDead = true;
        }

        protected void StopPlayer()
        {
            if (_shouldBrake)
            {
                // Velocity shrinks with the distance left. With a slide distance of 4 and 1 unit
                // left, the lerp value is 0.25 and the velocity is a quarter of the saved one.
                // Vector2.Lerp clamps, so beyond the slide distance the player keeps the full
                // saved velocity.
                _lerpValue = Vector3.Distance(transform.position, _targetPlayerPos) / _slideDistance;
                player.velocity = Vector2.Lerp(new Vector2(0.0f, 0.0f), _currentVelocity, _lerpValue);
            }

            bool hasStopped = Vector2.Distance(player.velocity, new Vector2(0.0f, 0.0f)) <= 0.2;
            bool hasReachedTargetPosition = Vector2.Distance(transform.position, _targetPlayerPos) <= 0.1;

            // Stops at a speed of 0.2 or less, or within 0.1 units of the target. It then clears
            // the per-slide flags, so the next slide saves a new velocity.
            if (hasStopped || hasReachedTargetPosition)
            {
                _shouldBrake = false;
                _isVelocitySaved = false;
                _isMoving = false;

                player.velocity = new Vector2(0.0f, 0.0f);
            }
        }

        protected void MovePlayer()
        {
            // Zeroing first makes each impulse set the velocity outright instead of adding to it:
            // the new velocity is _speed times _direction divided by the body's mass.
            player.velocity = new Vector2(0.0f, 0.0f);
            player.AddForce(_speed * _direction, ForceMode2D.Impulse);

            _isSwipeDetected = false;

            if (!_isMoving)
            {
                _isMoving = true;
            }
        }

        /// <summary>
        /// Direction points from the screen position of the player to the pointer, not from
        /// where the press began, so holding steers continuously.
        /// </summary>
        protected void Touch()
        {
            // On press, plays the swipe sound and starts or restarts the effect. GetMouseButton is
            // also true on this frame, so the held branch below recomputes the same direction.
            if (Input.GetMouseButtonDown(0))
            {
                // The player is converted to screen space so both points share one space: a player
                // at screen (400, 300) and a pointer at (400, 500) give direction (0, 1).
                _initialInputPos = _minigameCamera.WorldToScreenPoint(transform.position);
                _targetInputPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

                _direction = new Vector3(_targetInputPos.x - _initialInputPos.x, _targetInputPos.y - _initialInputPos.y).normalized;

                // A pointer exactly on the player's screen point gives a zero vector; the swipe is
                // ignored then, but the effect still plays.
                if (_direction.sqrMagnitude != 0)
                {
                    Singleton<AudioManager>.Instance.PlaySFX(_playerSFX.SwipeSFX);
                    _isSwipeDetected = true;
                    _isVelocitySaved = false;

                    _targetPlayerPos = transform.position + _direction * _slideDistance;
                }

                // The first press turns the effect object on, and later presses restart its
                // particles.
                if(!_swipeFX.gameObject.activeInHierarchy)
                {
                    _swipeFX.gameObject.SetActive(true);
                }
                else
                {
                    _swipeFX.Play();
                }
            }

            // While the button is held, a direction and target are set every frame, so the player
            // keeps getting impulses and the effect follows the pointer.
            if (Input.GetMouseButton(0))
            {
                _initialInputPos = _minigameCamera.WorldToScreenPoint(transform.position);
                _targetInputPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

                _direction = new Vector3(_targetInputPos.x - _initialInputPos.x, _targetInputPos.y - _initialInputPos.y).normalized;

                if (_direction.sqrMagnitude != 0)
                {
                    _isSwipeDetected = true;
                    _isVelocitySaved = false;

                    _targetPlayerPos = transform.position + _direction * _slideDistance;
                }

                // The effect keeps its own depth and is shifted by the player-to-camera offset.
                Vector3 effectPos = _minigameCamera.ScreenToWorldPoint(Input.mousePosition);
                effectPos.z = _swipeFX.gameObject.transform.position.z;
                _swipeFX.gameObject.transform.position = (effectPos + _offset);
            }

            if (Input.GetMouseButtonUp(0))
            {
                _swipeFX.Stop();
            }
        }

        /// <summary>
        /// Another input scheme: the direction runs from where a touch or click began to where it
        /// ended, so one gesture gives one impulse. Touch 0 and the mouse are read independently.
        /// </summary>
        protected void Swipe()
        {
            if (Input.touches.Length > 0)
            {
                Touch t = Input.GetTouch(0);

                if (t.phase == TouchPhase.Began)
                {
                    _initialInputPos = new Vector2(t.position.x, t.position.y);

                    if (!_swipeFX.gameObject.activeInHierarchy)
                    {
                        _swipeFX.gameObject.SetActive(true);
                    }
                    else
                    {
                        _swipeFX.Play();
                    }
                }
                else if (t.phase == TouchPhase.Moved)
                {
                    Vector3 effectPos = _minigameCamera.ScreenToWorldPoint(t.position);
                    effectPos.z = _swipeFX.gameObject.transform.position.z;
                    _swipeFX.gameObject.transform.position = (effectPos + _offset);
                }
                else if (t.phase == TouchPhase.Ended)
                {
                    _targetInputPos = new Vector2(t.position.x, t.position.y);

                    _direction = new Vector3(_targetInputPos.x - _initialInputPos.x, _targetInputPos.y - _initialInputPos.y).normalized;

                    if (_direction.sqrMagnitude != 0)
                    {
                        Singleton<AudioManager>.Instance.PlaySFX(_playerSFX.SwipeSFX);
                        _isSwipeDetected = true;
                        _isVelocitySaved = false;

                        _targetPlayerPos = transform.position + _direction * _slideDistance;
                    }

                    _swipeFX.Stop();
                }
            }

            // The mouse path mirrors the touch phases: a press records the start, holding moves
            // the effect and release fires the swipe.
            if (Input.GetMouseButtonDown(0))
            {
                _initialInputPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

                if (!_swipeFX.gameObject.activeInHierarchy)
                {
                    _swipeFX.gameObject.SetActive(true);
                }
                else
                {
                    _swipeFX.Play();
                }
            }

            if (Input.GetMouseButton(0))
            {
                Vector3 effectPos = _minigameCamera.ScreenToWorldPoint(Input.mousePosition);
                effectPos.z = _swipeFX.gameObject.transform.position.z;
                _swipeFX.gameObject.transform.position = (effectPos + _offset);
            }

            if (Input.GetMouseButtonUp(0))
            {
                _targetInputPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

                _direction = new Vector3(_targetInputPos.x - _initialInputPos.x, _targetInputPos.y - _initialInputPos.y).normalized;

                if (_direction.sqrMagnitude != 0)
                {
                    Singleton<AudioManager>.Instance.PlaySFX(_playerSFX.SwipeSFX);
                    _isSwipeDetected = true;
                    _isVelocitySaved = false;

                    _targetPlayerPos = transform.position + _direction * _slideDistance;
                }

                _swipeFX.Stop();
            }
        }

        /// <summary>
        /// Fill is the fraction of the buff left: 3 s remaining of a 10 s buff gives 0.3. When the
        /// buff ends or is cancelled, the fill drops to 0, the slot stops updating and its inactive
        /// image returns to 0.2 alpha.
        /// </summary>
        protected void CheckBuffIndicator()
        {
            if (_isFirstSlotActive)
            {
                float buffTime;

                // Expand and shrink exclude each other, so at most one of them feeds the size
                // slot.
                if (_expand.IsActive || _shrink.IsActive)
                {
                    if (_expand.IsActive)
                    {
                        buffTime = _expand.TimeRemaining / _expand.Duration;
                    }
                    else
                    {
                        buffTime = _shrink.TimeRemaining / _shrink.Duration;
                    }
                }
                else
                {
                    buffTime = 0.0f;
                }

                _sizeBuffActive.fillAmount = buffTime;
                
                if(buffTime <= 0.0f)
                {
                    _isFirstSlotActive = false;
                    _sizeBuffInactive.color = new Color(1.0f, 1.0f, 1.0f, 0.2f);
                }
            }

            if(_isSecondSlotActive)
            {
                float buffTime;

                if (_haste.IsActive)
                {
                    buffTime = _haste.TimeRemaining / _haste.Duration;
                }
                else if (_slow.IsActive)
                {
                    buffTime = _slow.TimeRemaining / _slow.Duration;
                }
                else
                {
                    buffTime = 0.0f;
                }

                _speedBuffActive.fillAmount = buffTime;

                if (buffTime <= 0.0f)
                {
                    _isSecondSlotActive = false;
                    _speedBuffInactive.color = new Color(1.0f, 1.0f, 1.0f, 0.2f);
                }
            }
        }

        protected void CheckProgress()
        {
            _isGameEnded = MazeGameManager.Instance.IsGameEnded();
            _isGameStarted = !_isGameEnded;
        }

        protected void CheckBuffState()
        {
            // While a size buff runs, the scale is set again every frame, half for shrink and
            // double for expand, and it returns to the start scale once neither runs.
            if (_shrink.IsActive || _expand.IsActive)
            {
                if (_shrink.IsActive)
                {
                    transform.localScale = _initialScale / 2.0f;
                    // Timers tick by frame time in Update, so a buff lasts its duration in game
                    // time.
                    _shrink.TimeRemaining -= Time.deltaTime;

                    if (_shrink.TimeRemaining <= 0.0f)
                    {
                        transform.localScale = _initialScale;
                        _shrink.Deactivate();
                    }
                }

                if (_expand.IsActive)
                {
                    transform.localScale = _initialScale * 2.0f;
                    _expand.TimeRemaining -= Time.deltaTime;

                    if (_expand.TimeRemaining <= 0.0f)
                    {
                        transform.localScale = _initialScale;
                        _expand.Deactivate();
                    }
                }
            }
            else
            {
                transform.localScale = _initialScale;
            }


            // Speed is likewise rewritten every frame: with an initialSpeed of 10, slow gives 2
            // and haste 15, and with neither active it is 10 again.
            if (_slow.IsActive || _haste.IsActive)
            {
                if (_slow.IsActive)
                {
                    _speed = initialSpeed * 0.2f;
                    _slow.TimeRemaining -= Time.deltaTime;

                    if (_slow.TimeRemaining <= 0.0f)
                    {
                        _slideDistance = _initialMaximumDistance;
                        _slow.Deactivate();
                    }
                }

                if (_haste.IsActive)
                {
                    _speed = initialSpeed * 1.5f;
                    _haste.TimeRemaining -= Time.deltaTime;

                    if (_haste.TimeRemaining <= 0.0f)
                    {
                        _slideDistance = _initialMaximumDistance;
                        _haste.Deactivate();
                    }
                }
            }
            else
            {
                _speed = initialSpeed;
            }
        }

        protected virtual void PlayParticlesAndAnim()
        {
        }

        /// <summary>
        /// A coroutine that turns the effect on at once or hides it after 5 s; it does nothing
        /// unless run with StartCoroutine.
        /// </summary>
        protected IEnumerator SetSwipeFXActive(bool active)
        {
            if (active)
            {
                _swipeFX.gameObject.SetActive(true);
            }
            else
            {
                yield return new WaitForSeconds(5.0f);

                _swipeFX.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Shows the buff icon at full fill and opacity and marks the size slot as counting, so
        /// CheckBuffIndicator starts draining it; the inactive image takes the second sprite.
        /// </summary>
        public void TurnOnSizeBuffIndicator(Sprite buffSprite, Sprite inactiveBuffSprite)
        {
            _sizeBuffActive.sprite = buffSprite;
            _sizeBuffActive.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            _sizeBuffActive.fillAmount = 1.0f;

            _sizeBuffInactive.sprite = inactiveBuffSprite;

            _isFirstSlotActive = true;
        }

        public void TurnOnSpeedBuffIndicator(Sprite buffSprite, Sprite inactiveBuffSprite)
        {
            _speedBuffActive.sprite = buffSprite;
            _speedBuffActive.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            _speedBuffActive.fillAmount = 1.0f;

            _speedBuffInactive.sprite = inactiveBuffSprite;

            _isSecondSlotActive = true;
        }

        /// <summary>
        /// Each pair excludes the other: activating one cancels its opposite, and activating the
        /// same buff again restarts its timer with the new duration.
        /// </summary>
        public void ActivateShrink(float duration)
        {
            _expand.Deactivate();

            _shrink.Activate(duration);
        }

        public void ActivateExpand(float duration)
        {
            _shrink.Deactivate();

            _expand.Activate(duration);
        }

        public void ActivateSlow(float duration)
        {
            _haste.Deactivate();

            _slow.Activate(duration);
        }

        public void ActivateHaste(float duration)
        {
            _slow.Deactivate();

            _haste.Activate(duration);
        }

        /// <summary>
        /// Marks the player dead at once; Update then slows the body each frame and starts the end
        /// of the game.
        /// </summary>
        public void ToggleDeath()
        {
            _isDead = true;
        }

        #region Structs and Enums
        /// <summary>
        /// A value type: the Activate and Deactivate calls above change the stored buffs only
        /// because they are made on the fields directly, and a copy in a local would change only
        /// the copy. Deactivate leaves Duration unchanged.
        /// </summary>
        protected struct Buff
        {
            public bool IsActive;
            public float Duration;
            public float TimeRemaining;

            /// <summary>
            /// Creates a Buff that has the given conditions
            /// </summary>
            /// <param name="isActive">Sets whether buff is active or not.</param>
            /// <param name="duration">Sets the duration of the buff.</param>
            public Buff(bool isActive, float duration)
            {
                IsActive = isActive;
                TimeRemaining = duration;
                Duration = duration;
            }

            public void Activate(float duration)
            {
                IsActive = true;
                TimeRemaining = duration;
                Duration = duration;
            }

            public void Deactivate()
            {
                IsActive = false;
                TimeRemaining = 0.0f;
            }
        }

        /// <summary>
        /// A set of clips filled in the Inspector; this class plays only SwipeSFX.
        /// </summary>
        [System.Serializable]
        protected struct SoundFX 
        {
            public AudioDetail CollideSFX;
            public AudioDetail FallSFX;
            public AudioDetail DestroyedSFX;
            public AudioDetail SwipeSFX;
            public AudioDetail MoveSFX;
        }
        #endregion

    }
}
