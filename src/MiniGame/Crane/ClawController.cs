/*
 * Drives one claw through a launch-and-return cycle. Once the game has started, a first-touch tap
 * or a Space press sets it moving toward a target transform. Trigger hits decide the turnaround: a
 * "Wall" tag or a grabbed "Score Object"/"Power Up" flips it to retracting, and touching "Player"
 * while retracting snaps it back to its start. A 2.5 second limit since launch also forces that
 * reset. CraneGameManager sets IsGameStarted and IsGameEnded, and its IsGamePaused flag blocks
 * input. While active, a rope line is redrawn each frame from the start position to the claw.
 */
using com.kleberswf.lib.core;
using UnityEngine;

namespace GARRETRA.MiniGame.Crane
{
    public class ClawController : MonoBehaviour
    {
        /* Enums */
        private enum ClawState
        {
            /// <summary>
            /// Each value is sent as an integer to the Animator "State" parameter (Idle 0, Move 1,
            /// Grab 2), so reordering changes what the animator receives.
            /// </summary>
            Idle, Move, Grab
        }

        /* Fields */
        [SerializeField]
        private Transform _target;

        [SerializeField]
        private LineRenderer _ropeLine;

        [SerializeField]
        private LineRenderer _helperLine;

        [SerializeField]
        private float _speed = 10f;

        [Header("Debug")]
        public bool ActivateHelper = true;

        [Header("Claw SFX")]
        [SerializeField]
        private AudioDetail _clawTap;

        private Animator _animator;
        private bool _isActive;
        /// <summary>
        /// True while the claw is travelling back. It is set by a wall hit, by a grab, or by
        /// outside code through IsOnReverse.
        /// </summary>
        private bool _isBack;
        private bool _isHooking;
        private bool _isGameStarted;
        private bool _isGameEnded;
        private bool _isSFXPlayed;
        private bool _isGamePaused;
        /// <summary>
        /// Captured in Start. It is where every reset snaps the claw and where both lines begin.
        /// </summary>
        private Vector3 _initialPosition;

        private Transform _current;
        private GameObject _hookedItem;
        private float _initialSpeed;
        /// <summary>
        /// Seconds since the current launch, counted during both the outgoing and return legs. It
        /// is checked by RetractClaw's 2.5 second limit and zeroed on each reset.
        /// </summary>
        private float _launchedDuration;
        private float _distanceCovered;
        private float _clawingDistance;
        private float _lerpValue;

        /* Getter & Setter */
        public bool IsOnReverse {
            get => _isBack;
            set { _isBack = value; }
        }

        public bool IsGameEnded
        {
            get => _isGameEnded;
            set
            { _isGameEnded = value; }
        }

        public bool IsGameStarted { set => _isGameStarted = value; }

        // Start is called before the first frame update
        void Start()
        {
            _isGameStarted = false;
            _isActive = false;
            _isBack = false;
            _isHooking = false;
            _isGameEnded = false;
            _isSFXPlayed = false;
            _initialPosition = transform.position;
            _distanceCovered = 0f;
            _lerpValue = 0f;
            // Keeps the inspector speed so ResetLaunchSpeed can undo any number of
            // IncreaseLaunchSpeed multipliers.
            _initialSpeed = _speed;

            _ropeLine = _ropeLine.GetComponent<LineRenderer>();
            _animator = GetComponent<Animator>();
            _ropeLine.enabled = false;
            // The rope draws at order -6 and z -6. The helper line uses -7 for both, so it sits
            // behind the rope.
            _ropeLine.sortingOrder = -6;

            _helperLine = _helperLine.GetComponent<LineRenderer>();
            _helperLine.enabled = false;
            _helperLine.sortingOrder = -7;

            _launchedDuration = 0f;
        }

        // Update is called once per frame
        void Update()
        {
            if (!_isGameEnded)
            {
                // LaunchClaw and RetractClaw read their starting position from _current.
                _current = this.transform;

                // A press only launches an idle claw after the game has started. Presses during a
                // swing are ignored.
                if (CheckInput() && !_isActive && _isGameStarted)
                {
                    _isActive = true;
                }

                if (_isActive)
                {
                    _launchedDuration += Time.deltaTime;
                    _ropeLine.enabled = true;
                    _ropeLine.SetPosition(0, new Vector3(_initialPosition.x, _initialPosition.y, -6));
                    _ropeLine.SetPosition(1, new Vector3(_current.position.x, _current.position.y, -6));

                    if (!_isBack)
                    {
                        // The tap sound plays once per launch. The retract branch clears the flag
                        // so the next launch plays it again.
                        if (!_isSFXPlayed)
                        {
                            Singleton<AudioManager>.Instance.PlaySFX(_clawTap, false);
                            _isSFXPlayed = true;
                        }

                        LaunchClaw();
                    }
                    else
                    {
                        RetractClaw();
                        _isSFXPlayed = false;
                    }
                }
                else
                {
                    _ropeLine.enabled = false;
                }

                // When enabled, this draws a guide from the start position to the target every
                // frame, whether or not the claw is moving.
                if (ActivateHelper)
                {
                    _helperLine.enabled = true;

                    _helperLine.SetPosition(0, new Vector3(_initialPosition.x, _initialPosition.y, -7));
                    _helperLine.SetPosition(1, new Vector3(_target.transform.position.x, _target.transform.position.y, -7));
                }
                else
                {
                    _helperLine.enabled = false;
                }
            }
        }

        private void OnDestroy()
        {
            _ropeLine = null;
            _helperLine = null;
            _clawTap = null;
            _animator = null;
            _current = null;
            _hookedItem = null;
        }

        /* Public Functions */
        public void IncreaseLaunchSpeed(float multiplier)
        {
            // Multipliers compound. For example, speed 10 with two calls of 1.5 becomes 22.5, and
            // only ResetLaunchSpeed returns it to 10.
            _speed *= multiplier;
        }

        public void ResetLaunchSpeed()
        {
            _speed = _initialSpeed;
        }

        /* Private Functions*/
        private void OnTriggerEnter2D(Collider2D other)
        {
            // Touching Player only ends a cycle while returning; during the outgoing leg it has no
            // effect. The reset restores position, flags and Idle animation, and zeroes the launch
            // timer.
            if (other.gameObject.CompareTag("Player"))
            {
                if (_isBack)
                {
                    this.transform.position = _initialPosition;
                    _isBack = false;
                    _isActive = false;
                    if (_isHooking) { _isHooking = false; }
                    _animator.SetInteger("State", (int)ClawState.Idle);
                    _launchedDuration = 0;
                }
            }

            if (other.gameObject.CompareTag("Wall"))
            {
                _isBack = true;
            }

            // A grab needs an empty claw that is still heading out. The item is parented to the
            // claw one unit below it, its own movement is stopped, and its field time is raised to
            // 999.
            if ((other.gameObject.CompareTag("Score Object") || other.gameObject.CompareTag("Power Up"))
                && !_isHooking && !_isBack)
            {
                _animator.SetInteger("State", (int)ClawState.Grab);
                var pickupController = other.gameObject.GetComponent<PickupController>();
                pickupController.PlayPickupEffect();
                _isBack = true;
                _isHooking = true;
                other.transform.SetParent(this.transform);
                pickupController.IsMoving = false;
                pickupController.MaxSecondsInField = 999;
                other.transform.localPosition = Vector3.down;
                _hookedItem = other.gameObject;
            }
        }

        /// <summary>
        /// Repeats Enter's Player reset for colliders that were already overlapping when _isBack
        /// turned true. Unlike Enter, it leaves _launchedDuration untouched.
        /// </summary>
        private void OnTriggerStay2D(Collider2D other)
        {
            if (other.gameObject.CompareTag("Player"))
            {
                if (_isBack)
                {
                    this.transform.position = _initialPosition;
                    _isBack = false;
                    _isActive = false;
                    if (_isHooking) { _isHooking = false; }
                    _animator.SetInteger("State", (int)ClawState.Idle);
                }
            }
        }

        private void LaunchClaw()
        {
            _animator.SetInteger("State", (int)ClawState.Move);

            // For example, speed 10 at 60 fps gives about 0.167 units per frame. MoveTowards stops
            // exactly on the target rather than overshooting it.
            float step = Time.deltaTime * _speed;
            this.transform.position = Vector3.MoveTowards(_current.position, _target.position, step);
        }

        private void RetractClaw()
        {
            // A negative step makes MoveTowards move away from the target, so the claw retraces
            // its line back toward the start.
            float step = -Time.deltaTime * _speed;
            this.transform.position = Vector3.MoveTowards(_current.position, _target.position, step);

            // Counted from launch, not from the turnaround. A claw that reached the wall after 2
            // seconds has about 0.5 seconds to return before it snaps to the start.
            if (_launchedDuration > 2.5f)
            {
                this.transform.position = _initialPosition;
                _isBack = false;
                _isActive = false;
                if (_isHooking) { _isHooking = false; }
                _animator.SetInteger("State", (int)ClawState.Idle);
                _launchedDuration = 0;
            }
        }

        private bool CheckInput()
        {
            // While the manager reports a pause, no press counts. Otherwise only a touch in its
            // Began phase on the first finger, or a Space key down, does.
            if (CraneGameManager.Instance.IsGamePaused)
            {
                return false;
            }

            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    return true;
                }
            }

            if (Input.GetKeyDown(KeyCode.Space))
            {
                return true;
            }

            return false;
        }
    }
}
