/*
 * Moves the player between the track's lanes and switches it between running and idle. Lane
 * changes come from the up and down buttons or the arrow and W/S keys. Each change wraps the lane
 * index over RunnerTrack's LineHolders, plays a sound, snaps the player to that lane's y and
 * depth, and tells GameManager so the chaser can follow. Enabling or disabling the component also
 * switches the buttons on or off, which is how GameManager locks input. Trigger hits on objects
 * tagged "Obstacle" go to GameManager, and any other trigger plays the finish sound.
 */
using com.kleberswf.lib.core;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using GARRETRA.MiniGame.Runner;

namespace GARRETRA.MiniGame.Runner
{
    public class PlayerController : Singleton<PlayerController>
    {
        public enum MoveState
        {
            Idle,
            Run,
            MoveUp,
            MoveDown
        }

        [SerializeField] private GameObject _renderer;
        public GameObject Renderer {
            get { return _renderer; }
            set { _renderer = value; }
        }

        [SerializeField] private ParticleSystemRenderer _dustParticle;

        [SerializeField] private Button _upBtn;
        [SerializeField] private Button _downBtn;

        /// <summary>
        /// Index into RunnerTrack.Instance.LineHolders; SetPlayerLinePosition expects it to be
        /// within range.
        /// </summary>
        [SerializeField] private int _lineSelected = 1;
        [SerializeField] private float _comfortZone = 70.0f;
        [SerializeField] private float _minSwipeDist = 14.0f;
        [SerializeField] private float _maxSwipeTime = 0.5f;

        [Header("SFX")]
        [SerializeField] private AudioDetail _runSFX;
        [SerializeField] private AudioDetail _moveUpSFX;
        [SerializeField] private AudioDetail _moveDownSFX;
        [SerializeField] private AudioDetail _finishSFX;

        private Rigidbody2D _rigidBody;
        private int _previousLineSelected;

        private float _startTime;
        private Vector2 _startPos;
        private bool _couldBeSwipe;

        private SkeletonAnimation _skeleton;

        private string _runAnimName;
        public string RunAnimName {
            get { return _runAnimName; }
            set { _runAnimName = value; }
        }
        private string _idleAnimName;
        public string IdleAnimName {
            get { return _idleAnimName; }
            set { _idleAnimName = value; }
        }

        private MoveState _moveState;
        private AudioSource _runSource;

        protected override void Awake()
        {
            base.Awake();
            _rigidBody = GetComponent<Rigidbody2D>();

            // Hidden until GameManager shows the renderer when the tutorial closes or the
            // countdown completes.
            _renderer.SetActive(false);
            _dustParticle.gameObject.SetActive(false);

            _upBtn.onClick.AddListener(() =>
                {
                    MoveUp();
                });

            _downBtn.onClick.AddListener(() =>
                {
                    MoveDown();
                });
        }

        public SkeletonAnimation SkeletonAnimation {
            get { return _skeleton; }
            set { _skeleton = value; }
        }

        void OnEnable() {
            // GameManager toggles this component's enabled state, so the buttons follow it: they
            // are interactable only while the player can steer.
            SetEnable (true);
        }

        void Update ()
        {
            if (Input.GetKeyUp (KeyCode.UpArrow) || Input.GetKeyUp(KeyCode.W))
            {
                MoveUp();
            }
            else if (Input.GetKeyUp (KeyCode.DownArrow) || Input.GetKeyUp(KeyCode.S))
            {
                MoveDown();
            }
        }

        void OnDisable() {
            SetEnable (false);
        }

        protected override void OnDestroy ()
        {
            base.OnDestroy ();
            _renderer = null;
            _dustParticle = null;
            _upBtn = null;
            _downBtn = null;
            _runSFX = null;
            _moveUpSFX = null;
            _moveDownSFX = null;
            _finishSFX = null;

            _rigidBody = null;
            _skeleton = null;
            _runSource = null;
        }

        /// <summary>
        /// Gets the run sound's source the first time it is needed, then stops it when Idle or
        /// starts it when Run. The lane-change states leave it as it is.
        /// </summary>
        private void PlayRunSFX () {
            switch (_moveState) {
            case MoveState.Idle:
                if (_runSource == null)
                    _runSource = AudioManager.Instance.PlaySFX (_runSFX);
                if (_runSource.isPlaying)
                    _runSource.Stop ();
                break;
            case MoveState.MoveDown:
                break;
            case MoveState.MoveUp:
                break;
            case MoveState.Run:
                if (_runSource == null)
                    _runSource = AudioManager.Instance.PlaySFX (_runSFX);
                if (!_runSource.isPlaying)
                    _runSource.Play ();
                break;
            }
        }

        public void Run () {
            
            AudioManager.Instance.PlaySFX (_runSFX);
            // Track 0 loops the configured animation, so SkeletonAnimation and the names must be
            // set before this call.
            _skeleton.state.SetAnimation(0, _runAnimName, true);
            _dustParticle.gameObject.SetActive(true);
        }

        public void Idle () {
            AudioManager.Instance.StopSFX (_runSFX);
            _skeleton.state.SetAnimation(0, _idleAnimName, true);
            _dustParticle.gameObject.SetActive(false);
        }

        public void SetSpeed (float speed) {
            _rigidBody.velocity = new Vector2(speed, 0);
        }

        public void MoveCenter() {
            // Picks the middle lane: 3 lanes give index 1 and 4 lanes give index 2. The clamp
            // keeps the index inside the array.
            _lineSelected = RunnerTrack.Instance.LineHolders.Length / 2;
            _lineSelected = Mathf.Clamp(_lineSelected, 0, RunnerTrack.Instance.LineHolders.Length - 1);
            SetPlayerLinePosition();
        }

        private void MoveUp() {
            _previousLineSelected = _lineSelected;
            _lineSelected--;
            // The remainder keeps C#'s sign, so going up from lane 0 with 3 lanes gives -1 % 3 =
            // -1, and Abs turns it into lane 1.
            _lineSelected = Mathf.Abs(_lineSelected % RunnerTrack.Instance.LineHolders.Length);

            // The sound depends only on the index: a larger new index plays _moveUpSFX, otherwise
            // _moveDownSFX.
            if (_previousLineSelected < _lineSelected) {
                AudioManager.Instance.PlaySFX (_moveUpSFX);
            } else {
                AudioManager.Instance.PlaySFX (_moveDownSFX);
            }
            SetPlayerLinePosition();

            GameManager.Instance.OnPlayerMove();
        }

        private void MoveDown() {
            _previousLineSelected = _lineSelected;
            _lineSelected++;
            // Going down from the last lane wraps to 0, for example 3 % 3 = 0 with three lanes.
            _lineSelected = Mathf.Abs(_lineSelected % RunnerTrack.Instance.LineHolders.Length);

            if (_previousLineSelected < _lineSelected) {
                AudioManager.Instance.PlaySFX (_moveUpSFX);
            } else {
                AudioManager.Instance.PlaySFX (_moveDownSFX);
            }
            SetPlayerLinePosition();

            GameManager.Instance.OnPlayerMove();
        }

        public void SetPlayerLinePosition () {
            Vector3 newPos = transform.position;
            newPos.y = RunnerTrack.Instance.LineHolders[_lineSelected].transform.position.y;
            // Lane 1 gives 1 × -1 - 0.5 = -1.5, so each lane sits at its own depth.
            newPos.z = _lineSelected * GameManager.ZPosMultiplier + -0.5f;
            transform.position = newPos;
        }

        public void OnTriggerEnter2D(Collider2D otherObject) {
            if (otherObject.tag == "Obstacle") {
                GameManager.Instance.OnPlayerCollideObstacle(otherObject.gameObject.GetComponent<RunnerObstacle>());
            } else {
                AudioManager.Instance.PlaySFX (_finishSFX);
            }
        }



        /// <summary>
        /// Only the on-screen buttons are switched here; the keyboard checks in Update depend only
        /// on this component being enabled.
        /// </summary>
        public void SetEnable(bool state) {
            _upBtn.interactable = state;
            _downBtn.interactable = state;
        }
    }
}
