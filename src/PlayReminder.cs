/*
 * Counts play time and shows a rest reminder once the timer passes _firstDuration. After each
 * reminder closes, another one is due when the timer passes _secondReminder. The State field
 * carries the cycle: a wait state turns into a show state, and the show state waits until
 * CanOpenReminder is true before it stops the timer and opens the reminder. Closing the reminder
 * moves to WaitSecondNotification and starts the timer. While a reminder is open in a Comic or
 * PointAndClick scene, game time is frozen, and in Comic scenes audio is paused too.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Stores;

namespace GARRETRA
{
    public class PlayReminder : com.kleberswf.lib.core.Singleton<PlayReminder>
    {
        public enum State
        {
            WaitFirstNotification,
            ShowFirstNotification,
            WaitConfirmation,
            WaitSecondNotification,
            ShowSecondNotification
        };

        #region Prefab

        [SerializeField]
        private float _firstDuration;

        /// <summary>
        /// Timer count that must be passed after a reminder closes before the next one is due.
        /// </summary>
        [SerializeField]
        private float _secondReminder;

        [SerializeField]
        private State _state;

        [SerializeField]
        private RectTransform _holder;

        [SerializeField]
        private UISelamat _UIReminder;

        [SerializeField]
        private Sprite _reminderIcon;

        /// <summary>
        /// Shared by Update and CloseReminder, and it must be assigned in the inspector.
        /// </summary>
        [SerializeField]
        private Timer _timer;

        /// <summary>
        /// Other code sets this gate. A due reminder waits in its show state until it is true.
        /// </summary>
        [SerializeField, Header("Debug")]
        private bool _canOpenReminder;

        #endregion // Prefab

        #region Properties

        public bool CanOpenReminder
        {
            set
            {
                _canOpenReminder = value;
            }
            get
            {
                return _canOpenReminder;
            }
        }

        #endregion // Properties

        #region MonoBehaviour

        protected override void Awake()
        {
            base.Awake();

            _state = State.WaitFirstNotification;
        }

        private void Start()
        {
            _timer.StartCountUp();
        }

        private void Update()
        {
            // Example: with _firstDuration 1800, the first reminder becomes due on the first frame
            // Counter exceeds 1800. WaitConfirmation matches neither branch, so nothing advances
            // while a reminder is open.
            if ((_state == State.WaitFirstNotification && _timer.Counter > _firstDuration)
                || (_state == State.WaitSecondNotification && _timer.Counter > _secondReminder))
            {
                if (_state == State.WaitFirstNotification)
                {
                    _state = State.ShowFirstNotification;
                }
                else if (_state == State.WaitSecondNotification)
                {
                    _state = State.ShowSecondNotification;
                }
            }

            if (_state == State.ShowFirstNotification || _state == State.ShowSecondNotification)
            {
                if (CanOpenReminder)
                {
                    // Stopping the timer keeps time spent with the reminder open from counting
                    // toward the next one.
                    _timer.StopTimer();
                    _state = State.WaitConfirmation;
                    ShowReminder();
                }
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            _holder = null;
            _UIReminder = null;
            _reminderIcon = null;
            _timer = null;
        }

        #endregion // MonoBehaviour

        #region Private

        private void ShowReminder()
        {
            // When the Exit panel is already open, time scale and audio are left as they are.
            // CloseReminder checks the same condition before restoring them.
            if (com.kleberswf.lib.core.Singleton<GameData>.Instance.CurrentSceneType == SceneType.Comic)
            {
                if (!com.kleberswf.lib.core.Singleton<UIGeneral>.Instance.Exit.IsOpen)
                {
                    Time.timeScale = 0f;
                    com.kleberswf.lib.core.Singleton<AudioManager>.Instance.Pause();
                }
            }
            else if (com.kleberswf.lib.core.Singleton<GameData>.Instance.CurrentSceneType == SceneType.PointAndClick)
            {
                if (!com.kleberswf.lib.core.Singleton<UIGeneral>.Instance.Exit.IsOpen)
                {
                    Time.timeScale = 0f;
                }
            }

            UISelamat UI = Instantiate(_UIReminder);
            UI.transform.SetParent(_holder.transform, false);
            UI.OnClosed = CloseReminder;
            UI.Open(_reminderIcon, "Kamu sudah terlalu lama bermain, istirahat dulu yuk!");
        }

        private void CloseReminder()
        {
            if (com.kleberswf.lib.core.Singleton<GameData>.Instance.CurrentSceneType == SceneType.Comic)
            {
                if (!com.kleberswf.lib.core.Singleton<UIGeneral>.Instance.Exit.IsOpen)
                {
                    Time.timeScale = 1f;
                    com.kleberswf.lib.core.Singleton<AudioManager>.Instance.UnPause();
                }
            }
            else if (com.kleberswf.lib.core.Singleton<GameData>.Instance.CurrentSceneType == SceneType.PointAndClick)
            {
                if (!com.kleberswf.lib.core.Singleton<UIGeneral>.Instance.Exit.IsOpen)
                {
                    Time.timeScale = 1f;
                }
            }

            // Every reminder after the first uses this state, so all later reminders wait for
            // _secondReminder.
            _state = State.WaitSecondNotification;

            _timer.StartTimer();
        }
        #endregion // Private

        private void OnApplicationPause(bool isPause)
        {
            // This only logs the timer; pausing the app does not change the reminder state.
            UnityEngine.Debug.Log("OnApplicationPause");

            if (isPause)
            {
                Debug.LogFormat("on paused timer : {0}", _timer.Counter);
            }
            else
            {
                Debug.LogFormat("on continue timer : {0}", _timer.Counter);
            }
        }
    }
}
