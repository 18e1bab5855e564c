/*
 * Drives the player character. Each frame, HandleInput turns a ground click outside a box around
 * the player into a Seeker path request, HandlePathFinding steps through the waypoints that come
 * back, and then Render is called. OnPathComplete stores the path, may show the click mark at its
 * last point and aims at the first waypoint; arrival or a blocking collision hides the mark again.
 * Awake keeps one PlayerController as the static Instance and destroys the others. _path,
 * _currentPathIndex, _totalMagToDestination and _rigidBody are inherited from
 * SpineCharacterController.
 */
namespace GARRETRA.PAC
{
    using com.kleberswf.lib.core;
    using Pathfinding;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.Events;

    public class PlayerController : SpineCharacterController
    {
        // Serializables
        [Header("Super")]
        [SerializeField]
        private Rect _movementBound;
        [SerializeField]
        private float _clickThreshold = 1f;
        [SerializeField]
        private LayerMask _interactableObjectMask;
        [SerializeField]
        private LayerMask _groundMask;
        [SerializeField]
        private LayerMask _obstacleMask;
        [Header("Debug")]
        [SerializeField]
        private BoxCollider2D _collider;
        [SerializeField]
        private Seeker _seeker;
        // Privates
        private bool _moveable = true;
        /// <summary>
        /// This is set only by a player click, so only click-requested paths show the click mark;
        /// direct FindingPath calls do not.
        /// </summary>
        private bool _showMark;
        private Vector2 _topLeft;
        private TwoWayInteractionObject _clickedTarget;
        private static PlayerController _instance;

        // Attributes
        public Vector2 Direction
        {
            get { return _direction; }
        }
        public static PlayerController Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// This is raised from OnCollisionStay2D on every physics step in which the player keeps
        /// touching a collider.
        /// </summary>
        public UnityAction OnFailedArriveAtDestination;


        // Mono
        protected override void Awake()
        {
            base.Awake();

            _seeker = GetComponent<Seeker>();
            _collider = GetComponent<BoxCollider2D>();

            // This must come after _collider is fetched, since it writes that collider's trigger
            // flag.
            SetDefaultTriggerActive();

            if (_instance != null)
                _instance = null;

            // Every controller's Awake repeats this scan. Whichever controller comes first in the
            // array becomes Instance, and the others' game objects are destroyed, which can
            // include this one.
            PlayerController[] list = FindObjectsOfType<PlayerController>();

            if (list.Length > 0)
            {
                if (list.Length > 1)
                    for (int i = 1; i < list.Length; i++)
                    {
                        Destroy(list[i].gameObject);
                    }
                _instance = list[0];
            }
            else
                return;
        }

        void Update()
        {
            HandleInput();
            HandlePathFinding();
            Render();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _collider = null;
            _seeker = null;
            _clickedTarget = null;
            // The static reference is cleared only when this object is the registered one, so
            // destroying a duplicate leaves the surviving Instance in place.
            if (_instance == this)
                _instance = null;
        }

        private void HandleInput()
        {

            // _moveable gates only click movement; the Escape pose reset below still works while
            // movement is disabled.
            if (_moveable)
            {
                if (Input.GetMouseButtonDown(0) && !EventSystem.current.IsPointerOverGameObject(0))
                {
                    Vector2 screenPosition = Input.mousePosition;
                    Vector2 worldPosition = Camera.main.ScreenToWorldPoint(screenPosition);
                    // A zero-direction ray only tests the clicked point. A hit on an interactable
                    // object returns early and leaves the current movement untouched.
                    RaycastHit2D interactableObject = Physics2D.Raycast(worldPosition, Vector2.zero, Mathf.Infinity, _interactableObjectMask);

                    if (interactableObject.collider != null)
                        return;

                    RaycastHit2D ground = Physics2D.Raycast(worldPosition, Vector2.zero, Mathf.Infinity, _groundMask);

                    if (ground.collider != null)
                    {
                        // The box is anchored at the rigidbody's position at click time, not the
                        // transform's.
                        _topLeft = new Vector2(_rigidBody.position.x - _movementBound.x, _rigidBody.position.y + _movementBound.y);

                        // && binds tighter than ||, so this is true when x lies outside the box,
                        // or when x lies inside and y lies outside. Only clicks inside the box
                        // start no path.
                        if (
                            worldPosition.x < _topLeft.x || worldPosition.x > _topLeft.x + _movementBound.width ||
                            worldPosition.x >= _topLeft.x && worldPosition.x <= _topLeft.x + _movementBound.width &&
                            (worldPosition.y > _topLeft.y || worldPosition.y < _topLeft.y - _movementBound.height)
                            )
                        {
                            _showMark = true;
                            // Dropping the old path stops the current walk while the new path is
                            // computed asynchronously.
                            _path = null;
                            FindingPath(worldPosition);
                            // Passing null tells the previously clicked target that it is no
                            // longer targeted.
                            SetClickedTarget(null);
                        }
                    }
                }
            }

            if (Input.GetKeyDown(KeyCode.Escape))
                _characterSkeletonAnimation.Skeleton.SetToSetupPose();
        }

        void OnCollisionStay2D(Collision2D collision)
        {
            // Any sustained collision cancels the walk and hides the mark. This callback does not
            // fire while the collider is a trigger.
            _path = null;
            Singleton<ClickMark>.Instance.HiddenMark();

            if (OnFailedArriveAtDestination != null)
                OnFailedArriveAtDestination();
        }

        void OnDrawGizmosSelected()
        {
            // The gizmo is drawn around transform.position, while HandleInput tests clicks against
            // _rigidBody.position.
            Vector3 movementBoundTopLeft = new Vector3(transform.position.x - _movementBound.x, transform.position.y + _movementBound.y, 0f);
            Vector3 movementBoundTopRight = new Vector3(movementBoundTopLeft.x + _movementBound.width, movementBoundTopLeft.y, 0f);
            Vector3 movementBoundBottomRight = new Vector3(movementBoundTopLeft.x + _movementBound.width, movementBoundTopLeft.y - _movementBound.height, 0f);
            Vector3 movementBoundBottomLeft = new Vector3(movementBoundTopLeft.x, movementBoundTopLeft.y - _movementBound.height, 0f);

            Gizmos.color = Color.cyan;
            Gizmos.DrawLine(movementBoundTopLeft, movementBoundTopRight);
            Gizmos.DrawLine(movementBoundTopRight, movementBoundBottomRight);
            Gizmos.DrawLine(movementBoundBottomLeft, movementBoundBottomRight);
            Gizmos.DrawLine(movementBoundTopLeft, movementBoundBottomLeft);
        }

        public override void ArriveAtDestination()
        {
            // The click mark is hidden before the base class handles arrival.
            Singleton<ClickMark>.Instance.HiddenMark();
            base.ArriveAtDestination();
        }

        /// <summary>
        /// Finding Path From Current Character Position To Destination Position Calculated From Char's Feet Pivot
        /// Beware Char Can't Not reach that location if the pivot put's Char in wall (like door frame)
        /// </summary>
        public void FindingPath(Vector3 target)
        {
            // StartPath runs asynchronously from the rigidbody's position, and its result reaches
            // OnPathComplete.
            _seeker.StartPath(_rigidBody.position, target, OnPathComplete);
        }

        public void SetPathFindingListManually(Transform[] path)
        {
            SetPath(path);
        }

        public void SetPathFindingListManually(Vector3[] path)
        {
            SetPath(path);
        }

        protected override void HandlePathFinding()
        {
            // The walk advances to the next waypoint once _totalMagToDestination reaches zero;
            // that value is kept up to date outside this method. With 3 waypoints, index 2 becomes
            // 3, which calls ArriveAtDestination once; later frames return at the length check.
            if (_path == null)
                return;

            if (_currentPathIndex >= _path.Length)
                return;

            if (_totalMagToDestination <= 0f)
            {
                _currentPathIndex++;

                if (_currentPathIndex < _path.Length)
                {
                    CalCurrPathDirection();
                }
                else
                {
                    ArriveAtDestination();
                }
            }
        }

        private void OnPathComplete(Path path)
        {
            // An errored path is ignored, so a click leaves the player still, since _path was
            // already cleared. _showMark also stays set, so the next successful path shows the
            // mark even if code requested it.
            if (!path.error)
            {
                // The waypoints are copied into an array, and the walk restarts from index 0.
                _path = path.vectorPath.ToArray();
                if (_showMark)
                {
                    _showMark = false;
                    // The mark is placed at the path's final point, not at the raw click position.
                    Singleton<ClickMark>.Instance.ShowMark(_path[_path.Length - 1]);
                }
                _currentPathIndex = 0;
                CalCurrPathDirection();
            }
        }

        public void Jump()
        {
            SetAnimation("AS_Jump", 1f, false, false);
        }

        public void SetEnableMove(bool status)
        {
            _moveable = status;
        }

        public void SetDirection(Vector3 direction)
        {
            _direction = direction;
        }

        public void SetPosition(Vector3 position)
        {
            transform.position = position;
        }

        public void SetEnableTrigger(bool status)
        {
            // While the collider is a trigger, Unity sends no collision callbacks, so
            // OnCollisionStay2D cannot cancel a path. Awake starts in this mode.
            _collider.isTrigger = status;
        }

        public void SetDefaultTriggerActive()
        {
            _collider.isTrigger = true;
        }

        protected override void OnWalk()
        {
            // Footstep sound plays only while click movement is enabled.
            if (_moveable)
                Singleton<AudioManager>.Instance.PlaySFX("langkah_kaki_loop", false);
        }

        public void SetClickedTarget(TwoWayInteractionObject target)
        {
            // Only clearing the target notifies the old one through OnTargetSet(null); assigning a
            // new target notifies nobody.
            if (target == null && _clickedTarget != null && _clickedTarget.OnTargetSet != null)
                _clickedTarget.OnTargetSet(null);

            _clickedTarget = target;
        }
    }
}
