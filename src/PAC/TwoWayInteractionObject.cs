/*
 * A clickable scene object that has two modes. In the editor it keeps its z depth and
 * camera-trigger scale tied to its height every frame. In play it either walks the player to
 * itself or reports a click at once. Interact stores the clicked object in a static target shared
 * by every instance and starts pathfinding. Update on each instance waits until Player is assigned
 * while it is that target, then clears the target and raises OnObjectClicked. Save and Load keep
 * the active flag, index and action type in PlayerPrefs per scene and object name.
 */
using com.kleberswf.lib.core;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GARRETRA.PAC
{
    [ExecuteInEditMode]
    public class TwoWayInteractionObject : MonoBehaviour, IPlayerPrefable
    {
        /// <summary>
        /// Save writes these numbers and Load casts them back, so changing them changes the meaning
        /// of saved data.
        /// </summary>
        public enum ActionType
        {
            None = 0,
            MainMission = 1,
            SideMission = 2,
            Door = 3
        }

        [SerializeField] private Transform _targetWalk;
        [SerializeField] private Transform _cameraTrigger;

        [SerializeField] protected bool _active = true;
        [Header("Debug")]
        [SerializeField] protected bool _lastStatus = true;
        [SerializeField] protected ActionType _attachedActionType = ActionType.None;
        [SerializeField] private int _currentIndex = -1;


        private Transform _player;
        private float _depthThreshold = 0f;
        private ZoomSetting _zoomSetting;
        private Vector3 _defaultScale;

        /// <summary>
        /// This field is static, so it holds at most one pending destination for the whole scene.
        /// Destroying any instance clears it.
        /// </summary>
        private static Transform _target;

        public UnityEngine.Events.UnityAction<TwoWayInteractionObject> OnObjectClicked;
        public UnityEngine.Events.UnityAction<bool> OnEnabled;
        public UnityEngine.Events.UnityAction<bool> OnActive;
        public UnityEngine.Events.UnityAction<Transform> OnTargetSet;

        public Transform Player
        {
            get { return _player; }
            set { _player = value; }
        }

        public bool Active
        {
            get
            {
                return _active;
            }
            // Switching on replays the last SetEnableButton status to OnActive. Switching off
            // always reports false, so listeners see false whenever the object is inactive.
            set
            {
                _active = value;
                if (_active)
                {
                    if (OnActive != null) OnActive(_lastStatus);
                }
                else
                {
                    if (OnActive != null) OnActive(false);
                }
            }
        }

        public ActionType AttachedActionType
        {
            get { return _attachedActionType; }
            set { _attachedActionType = value; }
        }

        public int CurrentIndex
        {
            get { return _currentIndex; }
            set { _currentIndex = value; }
        }

        protected virtual void Awake()
        {

        }

        void Start()
        {
            GameManager gm = GameManager.Instance;
            if(gm == null)
            {
                gm = FindObjectOfType<GameManager>();
            }
            _depthThreshold = gm.CameraSetting.CameraHeightBound.Max;
            _zoomSetting = gm.ZoomSetting;
            _defaultScale = new Vector3(1, 1, 1);
            CalculateDepth();
            Rescale();
            // In edit mode only depth and scale are set up. In play mode, assigning Active here
            // replays the current status to listeners.
            if (!Application.isPlaying) return;
            Active = _active;
        }
        protected virtual void OnDestroy()
        {
            _targetWalk = null;
            _cameraTrigger = null;

            _player = null;

            _target = null;
        }

        private void CalculateDepth()
        {
            Vector3 pos = transform.position;
            // z is y minus the camera's max height bound, capped at 0. With a bound of 5, y = 3
            // gives z = -2 and y = 7 gives z = 0.
            pos.z = Mathf.Clamp(transform.position.y - _depthThreshold, float.NegativeInfinity, 0);
            transform.position = pos;
        }

        private void Rescale()
        {
            // The higher the object sits, the smaller the scale. With Max 1, Min 0.5, ScaleSpeed
            // 0.1 and ZoomThreshold 2, y = 4 gives 0.8, while y = 0 gives 1.2, clamped to 1. The z
            // scale stays 1, and only the camera trigger is resized.
            float scale = _zoomSetting.ScaleRangeMultiplier.Max + _zoomSetting.ScaleSpeed * (_zoomSetting.ZoomThreshold - transform.position.y);
            scale = Mathf.Clamp(scale, _zoomSetting.ScaleRangeMultiplier.Min, _zoomSetting.ScaleRangeMultiplier.Max);
            Vector3 newlocalScale = _defaultScale * scale;
            newlocalScale.z = 1;
            _cameraTrigger.localScale = newlocalScale;
        }

        private void OnEnable()
        {
            if (!Application.isPlaying)
            {
                Start();
            }

        }

        protected virtual void Update()
        {
            if (!Application.isPlaying)
            {
                CalculateDepth();
                Rescale();
            }
            else
            {
                // Arrival is detected when Player has been assigned while this object is still the
                // shared target. Clearing _target first makes this block run once per arrival.
                if(_player != null && _target == transform)
                {
                    _target = null;
                    if(OnTargetSet != null) OnTargetSet(null);
                    PlayerController.Instance.ArriveAtDestination();
                    if (OnObjectClicked != null) OnObjectClicked(this);
                }
            }
        }

        public virtual void SetEnableButton(bool status)
        {
            // The status is stored even while the object is inactive, so the Active setter can
            // report it when the object is switched back on. OnEnabled fires only when the status
            // really changes.
            if (_lastStatus == status) return;
            _lastStatus = status;
            if (!_active) return;
            if (OnEnabled != null) OnEnabled(status);
        }

        public void Interact()
        {
            ClickMark.Instance.HiddenMark();
            if (_active)
            {
                if (OnTargetSet != null) OnTargetSet(transform);
                // With no Player assigned, this object becomes the shared target and the player is
                // sent to _targetWalk, and Update finishes the click on arrival. Otherwise the
                // click completes at once.
                if (_player == null)
                {
                    _target = transform;
                    PlayerController.Instance.SetClickedTarget(_target.GetComponent<TwoWayInteractionObject>());
                    PlayerController.Instance.FindingPath(_targetWalk.position);
                }
                else
                {
                    if (OnTargetSet != null) OnTargetSet(null);
                    if (OnObjectClicked != null) OnObjectClicked(this);
                }

            }
        }

        public virtual void Save(bool directSave)
        {
            PlayerPrefs.SetInt(PlayerPrefsKey.TwoWayInteractionObjectActive(
                SceneManager.GetActiveScene().name, gameObject.name), _active ? 1 : 0);
            PlayerPrefs.SetInt(PlayerPrefsKey.TwoWayInteractionObjectActionIndex(SceneManager.GetActiveScene().name, gameObject.name), _currentIndex);
            PlayerPrefs.SetInt(PlayerPrefsKey.TwoWayInteractionObjectActionType(SceneManager.GetActiveScene().name, gameObject.name), (int)_attachedActionType);
            if (directSave)
                PlayerPrefs.Save();
        }

        public virtual void Load()
        {
            // This goes through the Active setter, so loading also notifies OnActive. Missing keys
            // keep the current active flag and action type, and set the index to -1.
            Active = PlayerPrefs.GetInt(PlayerPrefsKey.TwoWayInteractionObjectActive(
                SceneManager.GetActiveScene().name, gameObject.name), _active ? 1 : 0) == 1;
            CurrentIndex = PlayerPrefs.GetInt(PlayerPrefsKey.TwoWayInteractionObjectActionIndex(SceneManager.GetActiveScene().name, gameObject.name), -1);
            _attachedActionType = (ActionType)PlayerPrefs.GetInt(PlayerPrefsKey.TwoWayInteractionObjectActionType(SceneManager.GetActiveScene().name, gameObject.name), (int)_attachedActionType);
        }
    }
}
