/*
 * Base for characters animated by a Spine SkeletonAnimation. The character moves toward path
 * waypoints through its Rigidbody2D, shows an idle, walk or run loop based on movement, mirrors
 * itself to face its direction, and sets its scale and z depth from its height. Subclasses supply
 * HandlePathFinding and advance _currentPathIndex, then call CalCurrPathDirection. FixedUpdate
 * moves the body only while a path is set. The Play* methods turn automatic animation choice off
 * with SetAutoRenderer and turn it back on when they finish. Spine events spawn dust or expression
 * sounds, and position and facing are saved in PlayerPrefs per object and scene.
 */
using com.kleberswf.lib.core;
using Spine;
using Spine.Unity;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Event = Spine.Event;

namespace GARRETRA.PAC
{
    /// <summary>
    /// Base for character controller who used Spine animation as an animation.
    /// </summary>
    [Serializable]
    [ExecuteInEditMode]
    public abstract class SpineCharacterController : MonoBehaviour, IPlayerPrefable
	{
		#region Nested Types

		/// <summary>
		/// Chooses the walk or the run loop in Render while a path is set.
		/// </summary>
		public enum MoveState
		{
			Run,
			Walk
        }

        /// <summary>
        /// Expression in spine animation.
        /// </summary>
        [Serializable]
        public class Expression
        {
            /// <summary>
            /// Matched exactly against the name of the animation that raises an "expression" Spine
            /// event, to find the audio to play.
            /// </summary>
            [SerializeField]
            [SpineAnimation("_characterSkeletonAnimation")]
            private string _animationName;

            [SerializeField]
            private AudioDetail _audio;

            #region Properties

            public string AnimationName
            {
                get
                {
                    return _animationName;
                }
                set
                {
                    _animationName = value;
                }
            }

            public AudioDetail Audio
            {
                get
                {
                    return _audio;
                }
                set
                {
                    _audio = value;
                }
            }

            #endregion
        }

        #endregion

        #region Inspector

		/// <summary>
		/// Supplies the skeleton, the animation state and the renderer. Flipping rotates this
		/// object's transform, not the character root.
		/// </summary>
		[SerializeField]
        protected SkeletonAnimation _characterSkeletonAnimation;

		/// <summary>
		/// Which way the artwork faces when unflipped. CheckFlip uses it, FaceDirectionIsRight
		/// falls back to it, and Save stores it.
		/// </summary>
		[SerializeField]
        private bool _faceDirectionIsRight;

        /// <summary>
        /// Base speed copied into MoveSpeed at Start and by ResetDefaultProperty. It is multiplied
        /// by fixedDeltaTime, so it is in world units per second.
        /// </summary>
        [SerializeField]
        private float _movementSpeed = 5f;
        
		[SerializeField]
        [SpineAnimation("_characterSkeletonAnimation")]
		private string _idleAnimationName = string.Empty;

		[SpineAnimation("_characterSkeletonAnimation")]
		[SerializeField]
		private string _walkAnimationName = string.Empty;

        [SpineAnimation("_characterSkeletonAnimation")]
        [SerializeField]
        private string _talkAnimationName = string.Empty;

        [SpineAnimation("_characterSkeletonAnimation")]
		[SerializeField]
		private string _runAnimationName = string.Empty;

        [SerializeField]
        private Transform _cameraTarget;

        /// <summary>
        /// When false, Render still flips and rescales but does not pick an idle, walk or run
        /// animation.
        /// </summary>
        [SerializeField]
        private bool _autoRenderer = true;

        [SerializeField]
        private bool _autoRescale = true;

        /// <summary>
        /// Overwritten by every SetAnimation call. It gates the sound for "expression" events.
        /// </summary>
        [SerializeField]
        private bool _playExpressionSFX = true;

        [SerializeField]
        private Expression[] _expressions;

        [Header("Debug")]
        [SerializeField]
        protected Rigidbody2D _rigidBody;

        [SerializeField]
        protected float _currentMoveSpeed;

		#endregion

		#region Fields		

        /// <summary>
        /// Name of the loop last started by Walk, Run or Idle, so repeated Render calls do not
        /// restart it. SetAutoRenderer clears it.
        /// </summary>
        private string _currentAnimationState = string.Empty;

        protected ZoomSetting _zoomSetting;
		/// <summary>
		/// Taken from the camera height bound maximum and subtracted from y when computing z depth.
		/// </summary>
		protected float _depthThreshold;
		/// <summary>
		/// Positive infinity never equals a real y, so the first Rescale always computes the scale.
		/// </summary>
		protected float _lastYPosition = float.PositiveInfinity;
		/// <summary>
		/// Vector toward the current waypoint, with z dropped. The sign of x drives flipping and
		/// facing. LookAt sets only x.
		/// </summary>
		protected Vector2 _direction = new Vector2();

		/// <summary>
		/// Set to Vector3.one in Start. Scales from Rescale are multiples of it.
		/// </summary>
		protected Vector3 _defaulScale = new Vector3();

		protected Vector3[] _path;
		protected int _currentPathIndex = 0;

		protected MoveState _moveState = MoveState.Walk;		

		/// <summary>
		/// Distance left to the current waypoint. HandleMovement lowers it by each physics step's
		/// travel.
		/// </summary>
		protected float _totalMagToDestination;

        protected CharacterProfile _characterProfile;

        protected const float _nextWaypointDistance = 0.3f;
        protected System.Collections.IEnumerator _playingAnimation;

        protected Spine.AnimationState.TrackEntryDelegate OnSpineAnimationEnd;

        /// <summary>
        /// Invoked by ArriveAtDestination after the path has been cleared.
        /// </summary>
        public UnityAction OnArriveAtDestination;

        protected SkeletonUtilityBone _rootBone;
        protected SkinManager _skin;

        private const string _dustKey = "dust";
        private const string _dustWalkKey = "dust_walk";
        private const string _expressionKey = "expression";

        #endregion

        #region Properties

        /// <summary>
        /// Follows the sign of _direction.x. For example, a direction of (-0.5, 2) gives false.
        /// Only when x is exactly zero does it fall back to the serialized flag.
        /// </summary>
        public bool FaceDirectionIsRight
		{
			get
			{
				if (_direction.x > 0)
				{
					return true;
				}

				if (_direction.x < 0)
				{
					return false;
				}

				return _faceDirectionIsRight;
			}
		}

		public SkeletonAnimation CharacterSkeletonAnimation
		{
			get
			{
				return _characterSkeletonAnimation;
			}
			set
			{
				_characterSkeletonAnimation = value;
			}
		}

        public Transform CameraTarget
        {
            get
            {
                return _cameraTarget;
            }
            set
            {
                _cameraTarget = value;
            }
        }

        /// <summary>
        /// Looked up on this GameObject on first access and cached. While the lookup gives null, it
        /// is repeated on every access.
        /// </summary>
        public CharacterProfile CharacterProfile
        {
            get
            {
                if (_characterProfile == null)
                {
                    _characterProfile = GetComponent<CharacterProfile>();
                }

                return _characterProfile;
            }
        }

        /// <summary>
        /// Cached the same way as CharacterProfile. SkinManager in turn reads this component's
        /// skeleton.
        /// </summary>
        public SkinManager Skin
        {
            get
            {
                if (_skin == null)
                {
                    _skin = GetComponent<SkinManager>();
                }

                return _skin;
            }
        }
        
        public float MoveSpeed
        {
            get
            {
                return _currentMoveSpeed;
            }
            set
            {
                _currentMoveSpeed = value;
            }
        }

		#endregion

		#region MonoBehaviour API

		/// <summary>
		/// HandleMovement needs this body. Without it, movement fails once a path is set.
		/// </summary>
		protected virtual void Awake()
		{
			_rigidBody = GetComponent<Rigidbody2D>();
		}

		/// <summary>
		/// Event subscription and speed setup happen only in play mode. This method also runs in
		/// edit mode through OnEnable.
		/// </summary>
		protected virtual void Start()
		{
            if (Application.isPlaying)
            {
                MoveSpeed = _movementSpeed;
                _characterSkeletonAnimation.state.Event += OnEventRaises;
            }

			_defaulScale = Vector3.one;

            // If the singleton has no instance, for example in edit mode, the scene is searched.
            // Rescale and depth need the zoom and camera settings fetched here.
            GameManager gameManager = Singleton<GameManager>.Instance;
            if (gameManager == null)
            {
                gameManager = FindObjectOfType<GameManager>();
            }

            _zoomSetting = gameManager.ZoomSetting;
			_depthThreshold = gameManager.CameraSetting.CameraHeightBound.Max;

            SetSortingRenderer("Default", 0);
        }

		protected virtual void OnDestroy()
		{
			_characterSkeletonAnimation = null;
            _cameraTarget = null;
            _expressions = null;

			_rigidBody = null;

            _zoomSetting = null;
			_path = null;

            _characterProfile = null;
            _playingAnimation = null;

            _rootBone = null;
            _skin = null;
        }

        /// <summary>
        /// In edit mode this runs Start and then Render. Render returns after flipping and
        /// rescaling, so previews get scale and depth without playing animations.
        /// </summary>
        private void OnEnable()
        {
            if (!Application.isPlaying)
            {
                Start();
                Render();
            }
        }

		/// <summary>
		/// Movement runs in the physics step, matching Rigidbody2D.MovePosition and the
		/// fixedDeltaTime step size.
		/// </summary>
		private void FixedUpdate()
		{
			if (Application.isPlaying)
			{
				HandleMovement();
			}
		}

        #endregion

        #region Protected Methods

        /// <summary>
        /// Abstract; every concrete subclass must implement it.
        /// </summary>
        protected abstract void HandlePathFinding();

        /// <summary>
        /// Moves one step of MoveSpeed times fixedDeltaTime along the normalized direction. Once
        /// the remaining distance drops to zero or below, it snaps to the waypoint instead of
        /// overshooting. For example, speed 5 with step 0.02 gives 0.1 per step, so 0.25 remaining
        /// becomes 0.15, then 0.05, then -0.05, and it snaps on the third step. It never advances
        /// _currentPathIndex, so later steps keep snapping to the same waypoint until the direction
        /// is recalculated or arrival clears _path.
        /// </summary>
        private void HandleMovement()
        {
            if (_path == null)
            {
                return;
            }

            Vector2 perframeMovement = _direction.normalized * MoveSpeed * Time.fixedDeltaTime;
            _totalMagToDestination -= perframeMovement.magnitude;

            Vector3 destination = _rigidBody.position + perframeMovement;

            // Clamp if character will be reach.
            if (_totalMagToDestination <= 0)
            {
                destination = _path[_currentPathIndex];
            }

            _rigidBody.MovePosition(destination);
        }

        /// <summary>
        /// Rendering for Spine animation controller.
        /// </summary>
		protected void Render()
		{
            // Flip and rescale run in both modes. Animation choice needs play mode and
            // _autoRenderer. A set path gives walk or run depending on _moveState, and no path
            // gives idle.
            CheckFlip();
            Rescale();

            if (!Application.isPlaying)
            {
                return;
            }

			if (!_autoRenderer)
			{
				return;
			}

			if (_path != null)
			{
				if (_moveState == MoveState.Walk)
				{
					Walk();
				}
				else
				{
					Run();
				}
			}
			else
			{
				Idle();
			}
		}

		/// <summary>
		/// With right-facing art, moving left flips it. With left-facing art, moving right flips
		/// it. When x is zero, the current rotation is kept.
		/// </summary>
		private void CheckFlip()
		{
			if (_faceDirectionIsRight)
			{
				if (_direction.x > 0)
				{
					FlipX(false);
				}
				else if (_direction.x < 0)
				{
					FlipX(true);
				}
			}
			else
			{
				if (_direction.x > 0)
				{
					FlipX(true);
				}
				else if (_direction.x < 0)
				{
					FlipX(false);
				}
			}
		}

        /// <summary>
        /// Auto rescale based on the height poistion (sugestible height offset).
        /// </summary>
		public void Rescale()
		{
			// Turning auto rescale off restores the default scale. It also resets _lastYPosition,
			// so turning it back on recomputes the scale even at the same height.
			if (!_autoRescale)
			{
                transform.localScale = _defaulScale;
                _lastYPosition = float.PositiveInfinity;
                return;
			}

			// Depth is also recalculated only here, so an unchanged y leaves z untouched too.
			if (_lastYPosition == transform.position.y)
			{
				return;
			}

			// Scale is Max + ScaleSpeed × (ZoomThreshold − y), clamped to [Min, Max]. With Max 1,
			// Min 0.6, ScaleSpeed 0.1 and threshold 0, y = 2 gives 0.8. y = −3 gives 1.3, which is
			// clamped to 1.
			float currentScale = _zoomSetting.ScaleRangeMultiplier.Max + _zoomSetting.ScaleSpeed * (_zoomSetting.ZoomThreshold - transform.position.y);
			currentScale = Mathf.Clamp(currentScale, _zoomSetting.ScaleRangeMultiplier.Min, _zoomSetting.ScaleRangeMultiplier.Max);

			Vector3 scale = _defaulScale * currentScale;
			transform.localScale = scale;

			CalculateMoveDepth();
			_lastYPosition = transform.position.y;
		}

		public void CalculateMoveDepth()
		{
			// z is min(y − threshold, 0). With threshold 5, y = 3 gives z = −2, and y = 7 gives 0.
			// StaticObject uses the same formula, so characters and props share one depth
			// ordering.
			Vector3 position = transform.position;
			position.z = Mathf.Clamp(transform.position.y - _depthThreshold, float.NegativeInfinity, 0f);

			transform.position = position;
		}

		private void Walk()
		{
			// The loop starts only when it differs from the one already running, so Render can
			// call this every frame without restarting it.
			if (_currentAnimationState == _walkAnimationName)
			{
				return;
			}

			SetAnimation(_walkAnimationName, 1f, true, false);
			_currentAnimationState = _walkAnimationName;
		}

		private void Run()
		{
			if (_currentAnimationState == _runAnimationName)
			{
				return;
			}

			SetAnimation(_runAnimationName, 1f, true, false);
			_currentAnimationState = _runAnimationName;
		}

        private void Idle()
        {
			if (_currentAnimationState == _idleAnimationName)
			{
				return;
			}

			SetAnimation(_idleAnimationName, 1f, true, false);
            _currentAnimationState = _idleAnimationName;
        }

        /// <summary>
        /// Lip sync the animation.
        /// </summary>
        public void Talk()
        {
            // _currentAnimationState is not updated here. If the state was already idle, a later
            // Render's Idle returns early and the talk loop keeps playing.
            SetAnimation(_talkAnimationName, 1f, true, false);
        }

        /// <summary>
        /// Clearing the path stops FixedUpdate movement and makes Render choose idle. Zeroing the
        /// direction makes FaceDirectionIsRight fall back to the serialized flag.
        /// </summary>
        public virtual void ArriveAtDestination()
		{
			_path = null;
			_direction = Vector2.zero;

			// Check subscriber of action if any then invoke it.
			if (OnArriveAtDestination != null)
			{
				OnArriveAtDestination();
			}
		}

		protected void CalCurrPathDirection()
		{
			// Requires _path to be non-null. An empty path, or an index past the end, goes
			// straight to arrival. The Vector3 difference is assigned to a Vector2, which drops z.
			if (_currentPathIndex < _path.Length)
			{
				// Calculate new direction and final destination.
				_direction = _path[_currentPathIndex] - transform.position;
				_totalMagToDestination = _direction != Vector2.zero ? _direction.magnitude : 0;
			}
			else
			{
				ArriveAtDestination();
			}
		}

		public void FlipX(bool status)
		{
			// A 180° turn about Y mirrors the skeleton horizontally, leaving the root transform
			// and its scale untouched.
			if (status)
			{
				_characterSkeletonAnimation.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
			}
			else
			{
				_characterSkeletonAnimation.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
			}
		}

        /// <summary>
        /// Playing animation.
        /// </summary>
        /// <param name="name">Animation name.</param>
        /// <param name="timeScale">Animation speed</param>
        /// <param name="loop"></param>
        /// <param name="playExpressionSFX"></param>
        public void SetAnimation(string name, float timeScale, bool loop, bool playExpressionSFX)
		{
            // The name "<None>" is ignored, leaving the current animation, time scale and SFX flag
            // unchanged.
            if (name == "<None>")
            {
                return;
            }

            _playExpressionSFX = playExpressionSFX;

			// The time scale applies to the whole SkeletonAnimation, not just this entry, so it
			// persists into later animations. The animation replaces whatever is on track 0.
			_characterSkeletonAnimation.timeScale = timeScale;
			_characterSkeletonAnimation.state.SetAnimation(0, name, loop);
        }

        /// <summary>
        /// Play animation with default duration.
        /// </summary>
        /// <param name="animationName"></param>
        /// <param name="loop"></param>
        /// <param name="playExpressionSFX"></param>
        /// <param name="OnComplete"></param>
        public void PlayAnimationDefaultDuration(string animationName, float timeScale,  bool loop, bool playExpressionSFX, UnityAction OnComplete)
        {
            // Only one scripted animation coroutine runs at a time. Stopping the earlier one means
            // its OnComplete never fires.
            if (_playingAnimation != null)
            {
                StopCoroutine(_playingAnimation);
                _playingAnimation = null;
            }

            _playingAnimation = DoPlayAnimationDefaultDuration(animationName, timeScale, loop, playExpressionSFX, OnComplete);
            StartCoroutine(_playingAnimation);
        }

        /// <summary>
        /// Play animation by duration.
        /// </summary>
        /// <param name="animationName"></param>
        /// <param name="loop"></param>
        /// <param name="duration"></param>
        /// <param name="playExpressionSFX"></param>
        /// <param name="OnComplete"></param>
        public void PlayAnimationWithDuration(string animationName, float timeScale, bool loop, float duration, bool playExpressionSFX, UnityAction OnComplete)
        {
            if (_playingAnimation != null)
            {
                StopCoroutine(_playingAnimation);
                _playingAnimation = null;
            }

            _playingAnimation = DoPlaySpineAnimationWithDuration(animationName, timeScale, loop, duration, playExpressionSFX, OnComplete);
            StartCoroutine(_playingAnimation);
        }

        /// <summary>
        /// Play animation without stop at spesific duration.
        /// </summary>
        /// <param name="animationName"></param>
        /// <param name="timeScale"></param>
        /// <param name="loop"></param>
        /// <param name="playAnimationSFX"></param>
        public void PlayEndlesslyAnimation(string animationName, float timeScale, bool loop, bool playAnimationSFX)
        {
            // Stops any timed or completion-waiting animation. Automatic animation then stays off
            // until StopAnimation or a finishing coroutine turns it back on.
            if (_playingAnimation != null)
            {
                StopCoroutine(_playingAnimation);
                _playingAnimation = null;
            }

            _autoRenderer = true;

            // This method used for sometimes character moving.
            // So if Spine animation is speciefic than restore the settings manualy on Editor then do not use this method.
            SetAutoRenderer(false);

            SetAnimation(animationName, timeScale, loop, playAnimationSFX);
        }

        /// <summary>
        /// Play spesific Spine animation.
        /// </summary>
        /// <param name="animationName"></param>
        /// <param name="loop">Loop the animation.</param>
        /// <param name="OnComplete">On animation complete</param>
        public System.Collections.IEnumerator DoPlayAnimationDefaultDuration(string animationName, float timeScale,  bool loop, bool playExpressionSFX, UnityAction OnComplete)
        {
            // Turns automatic animation choice off first, so Render does not replace this
            // animation while it plays.
            SetAutoRenderer(false);
            _characterSkeletonAnimation.state.End -= OnSpineAnimationEnd;

            bool done = false;

            // The local flag is set by Spine's Complete event. For a looping animation, Complete
            // fires at the end of each loop, so the wait ends after the first pass.
            OnSpineAnimationEnd = (trackEntry) =>
            {
                done = true;
            };

            _playExpressionSFX = playExpressionSFX;

            _characterSkeletonAnimation.timeScale = timeScale;
            _characterSkeletonAnimation.state.SetAnimation(0, animationName, loop);

            // Subscribed after SetAnimation, so the wait applies to the animation just started on
            // track 0.
            _characterSkeletonAnimation.state.Complete += OnSpineAnimationEnd;

            while (!done)
            {
                yield return null;
            }

            // Reset.
            SetAutoRenderer(true);

            // OnComplete runs after automatic animation is back on.
            if (OnComplete != null)
            {
                OnComplete();
            }

            // Clears the reference so later calls do not try to stop a coroutine that has already
            // finished.
            _playingAnimation = null;
        }

        /// <summary>
        /// Play spesific spine animation with spesific duration.
        /// </summary>
        /// <param name="animationName"></param>
        /// <param name="duration"></param>
        /// <param name="OnComplete"></param>
        /// <returns></returns>
        private System.Collections.IEnumerator DoPlaySpineAnimationWithDuration(string animationName, float timeScale, bool loop, float duration, bool playExpressionSFX, UnityAction OnComplete)
        {
            // Waits a fixed time in scaled seconds, whatever the animation's length or loop
            // setting.
            SetAutoRenderer(false);
            SetAnimation(animationName, timeScale, loop, playExpressionSFX);

            yield return new WaitForSeconds(duration);
            SetAutoRenderer(true);

            if (OnComplete != null)
            {
                OnComplete();
            }

            _playingAnimation = null;
        }

        /// <summary>
        /// Stop playing Spine animation.
        /// </summary>
        public void StopAnimation()
        {
            // OnComplete of a stopped coroutine is not invoked. Automatic animation is turned on
            // again whether or not one was running.
            if (_playingAnimation != null)
            {
                StopCoroutine(_playingAnimation);
                _playingAnimation = null;
            }

            SetAutoRenderer(true);
        }

        public void SetPath(Transform[] path)
        {
            // Positions are copied at call time, so later movement of those transforms is not
            // followed.
            Vector3[] newPath = new Vector3[path.Length];

            for (int i = 0; i < newPath.Length; i++)
            {
                newPath[i] = path[i].transform.position;
            }

            SetPath(newPath);
        }

        public void SetPath(Vector3[] path)
		{
			// The array is kept by reference. Starting at index 0, the direction is computed at
			// once, so movement begins on the next FixedUpdate.
			_path = path;
			_currentPathIndex = 0;

			CalCurrPathDirection();
		}

        /// <summary>
        /// Manage movement state.
        /// </summary>
        /// <param name="state"></param>
		public void SetMoveState(MoveState state)
		{
			_moveState = state;
		}

        /// <summary>
        /// Reset state back to default.
        /// </summary>
		public void ResetDefaultProperty()
		{
			// Restores the walk state and the inspector speed, undoing SetMoveState and any
			// MoveSpeed change.
			_moveState = MoveState.Walk;
            MoveSpeed = _movementSpeed;
		}

        /// <summary>
        /// Face direction to spesific direction when run animation played or idle?
        /// </summary>
        /// <param name="right">Face to right?</param>
		public void LookAt(bool right)
		{
			// Only x is set, to ±1, and y is kept. CheckFlip and FaceDirectionIsRight then follow
			// the chosen side.
			if (right)
			{
				_direction.x = 1;
			}
			else
			{
				_direction.x = -1;
			}
		}

        /// <summary>
        /// This method used for sway foreground object.
        /// It will change Spine sorting layer and sorting order. 
        /// </summary>
        /// <param name="sortingLayer"></param>
        /// <param name="sortingOrder"></param>
        public void SetSortingRenderer(string sortingLayer, int sortingOrder)
        {
            // Returns silently when no skeleton is assigned. Otherwise it changes the skeleton's
            // Renderer directly.
            if (_characterSkeletonAnimation == null)
            {
                return;
            }    

            Renderer renderer = _characterSkeletonAnimation.GetComponent<Renderer>();
            renderer.sortingLayerName = sortingLayer;
            renderer.sortingOrder = sortingOrder;
        }

        /// <summary>
        /// Set for playing spesific animation.
        /// </summary>
        /// <param name="autoRenderer"></param>
        public void SetAutoRenderer(bool autoRenderer)
        {
            // Clearing the state makes the next Walk, Run or Idle restart its loop, even if it
            // matches the one before a scripted animation.
            _currentAnimationState = string.Empty;
            _autoRenderer = autoRenderer;
        }
        
        public void SetAutoRescale(bool autoRescale)
        {
            // A change takes effect on the next Rescale call.
            if (_autoRescale == autoRescale)
            {
                return;
            }

            _autoRescale = autoRescale;
        }

        /// <summary>
        /// Catch event from spine.
        /// </summary>
        /// <param name="e"></param>
        private void OnEventRaises(TrackEntry trackEntry, Event e)
        {
            // For "dust", the event's string is a semicolon-separated list of bone names, and its
            // float is the dust power. Bone world coordinates are in skeleton space, so they are
            // converted through the skeleton's transform. A bone name that is not found spawns
            // dust at the character's own position instead.
            if (e.Data.Name == _dustKey)
            {
                string[] bones = e.stringValue.Split(';');

                foreach (var bone in bones)
                {
                    Bone dustBone = _characterSkeletonAnimation.Skeleton.FindBone(bone);

                    if (dustBone == null)
                    {
                        ShowJumpDust(e.floatValue, transform.position);
                        continue;
                    }

                    Vector3 dustPosition = _characterSkeletonAnimation.transform.TransformPoint(new Vector3(dustBone.WorldX, dustBone.WorldY, 0));
                    ShowJumpDust(e.floatValue, dustPosition);
                }
            }
            else if (e.Data.Name == _dustWalkKey)
            {
                // For "dust_walk", the first bone name that is not found ends handling, and any
                // names after it spawn nothing.
                string[] bones = e.stringValue.Split(';');

                foreach (var bone in bones)
                {
                    Bone dustBone = _characterSkeletonAnimation.Skeleton.FindBone(bone);

                    if (dustBone == null)
                    {
                        return;
                    }

                    Vector3 dustPosition = _characterSkeletonAnimation.transform.TransformPoint(new Vector3(dustBone.WorldX, dustBone.WorldY, 0));
                    ShowWalkDust(dustPosition);
                }
            }
            else if (e.Data.Name == _expressionKey)
            {
                // The sound is chosen by the name of the animation on the track that raised the
                // event. It plays only if the last SetAnimation allowed expression SFX.
                if (_playExpressionSFX)
                {
                    PlayExpressionSFX(trackEntry.Animation.Name);
                }
            }
        }

        /// <summary>
        /// Get expression detail.
        /// </summary>
        /// <param name="animationName"></param>
        /// <returns></returns>
        private Expression GetExpression(string animationName)
        {
            // Returns the first entry whose name matches exactly, or null when the list is empty,
            // missing or has no match.
            if (_expressions == null || _expressions.Length == 0)
            {
                return null;
            }

            foreach (var expresison in _expressions)
            {
                if (expresison.AnimationName == animationName)
                {
                    return expresison;
                }
            }

            return null;
        }

        /// <summary>
        /// Play expression related SFX and effect.
        /// </summary>
        /// <param name="animationName"></param>
        private void PlayExpressionSFX(string animationName)
        {
            Expression expression = GetExpression(animationName);

            // Animations without a matching Expression entry play no sound.
            if (expression != null)
            {
                Singleton<AudioManager>.Instance.PlaySFX(expression.Audio, false);
            }
        }

        private void ShowWalkDust(Vector3 position)
        {
            // Manage dust effect.
            if (WalkDustManager.Instance == null)
            {
                return;
            }

            WalkDustManager.Instance.SpawnDust(position);
            OnWalk();
        }

        private void ShowJumpDust(float power, Vector3 position)
        {
            // Manage dust effect.
            if (JumpDustManager.Instance == null)
            {
                return;
            }

            JumpDustManager.Instance.SpawnDust(power, position);
        }

        /// <summary>
        /// Empty hook called once for each walk dust puff actually spawned.
        /// </summary>
        protected virtual void OnWalk()
        {

        }

        public void Save(bool directSave)
        {
            // Stores the current position per object and active scene. The facing saved is the
            // serialized flag, not the current direction.
            PlayerPrefs.SetFloat(PlayerPrefsKey.CharacterPositionX(gameObject.name, SceneManager.GetActiveScene().name), transform.position.x);
            PlayerPrefs.SetFloat(PlayerPrefsKey.CharacterPositionY(gameObject.name, SceneManager.GetActiveScene().name), transform.position.y);
            PlayerPrefs.SetFloat(PlayerPrefsKey.CharacterPositionZ(gameObject.name, SceneManager.GetActiveScene().name), transform.position.z);
            PlayerPrefs.SetInt(PlayerPrefsKey.CharacterFaceDirectionRight(SceneManager.GetActiveScene().name, gameObject.name), _faceDirectionIsRight ? 1 : 0);

            if (directSave)
            {
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// Current values are the defaults, so with nothing saved the position does not change.
        /// Facing is restored through LookAt, which sets _direction, and the serialized flag is
        /// left unchanged.
        /// </summary>
        public void Load()
        {
            Vector3 expectedPosition = Vector3.zero;
            expectedPosition.x = PlayerPrefs.GetFloat(PlayerPrefsKey.CharacterPositionX(gameObject.name, SceneManager.GetActiveScene().name), transform.position.x);
            expectedPosition.y = PlayerPrefs.GetFloat(PlayerPrefsKey.CharacterPositionY(gameObject.name, SceneManager.GetActiveScene().name), transform.position.y);
            expectedPosition.z = PlayerPrefs.GetFloat(PlayerPrefsKey.CharacterPositionZ(gameObject.name, SceneManager.GetActiveScene().name), transform.position.z);

            transform.position = expectedPosition;
            LookAt(PlayerPrefs.GetInt(PlayerPrefsKey.CharacterFaceDirectionRight(SceneManager.GetActiveScene().name, gameObject.name), _faceDirectionIsRight ? 1 : 0) == 1);
        }
        #endregion
    }
}
