/*
 * Acts as one shared hub for UI that several scenes use. It keeps serialized references to shared
 * panels, which it exposes as properties, and it builds popups on demand. Touch reads the saved
 * auto-dialog flag from PlayerPrefs into GameData. OpenEnergiKebaikan clones a prefab under its
 * holder, hands over the close callback and opens it. OpenSettingPanel loads the setting prefab
 * from Resources, parents it under _UIHolder and forwards its opened and closed events to this
 * class's events. It also routes auto-dialog changes back through OnAutoDialogChanged, which
 * writes them to both GameData and PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityPatterns;
using com.kleberswf.lib.core;
using UnityEngine.Events;

namespace GARRETRA
{
    [Prefab("UI General")]
    public class UIGeneral : Singleton<UIGeneral>
    {
        /// <summary>
        /// Parent for each setting panel instance that OpenSettingPanel creates.
        /// </summary>
        [SerializeField]
        private RectTransform _UIHolder;

        [SerializeField]
        private AchievementMenuManager _achievement;

        [SerializeField]
        private UIExit _exit;

        [SerializeField]
        private ConnectionManager _connection;

        [SerializeField]
        private SceneLoader _loading;

        [SerializeField]
        private PlayReminder _reminder;

        //
        // Energi Kebaikan
        //
        [SerializeField]
        [Header("Energi Kebaikan")]
        private UIEnergiKebaikan _energiKebaikanPrefab;

        [SerializeField]
        private RectTransform _energiKebaikanHolder;

        /// <summary>
        /// Holds only the most recent setting instance, because each OpenSettingPanel call
        /// overwrites it with a new clone.
        /// </summary>
        private UISetting _setting;
        /// <summary>
        /// The wrapper lambdas in OpenSettingPanel read this field when they fire, so handlers
        /// assigned after the panel opened are still called; null means no handler.
        /// </summary>
        public UnityAction OnUISettingClosed;
        public UnityAction OnUISettingOpened;

        public Slider InitialLoadingSlider;

        public PlayReminder Reminder { get { return _reminder; } }
        public AchievementMenuManager Achievement { get { return _achievement; } }
        public UIExit Exit { get { return _exit; } }
        public ConnectionManager Connection { get { return _connection; } set { _connection = value; } }
        public SceneLoader Loading { get { return _loading; } set { _loading = value; } }

        public override void Touch()
        {
            base.Touch();

            // A stored 1 means on; any other stored value, or a missing key (default 0), means
            // off. OnAutoDialogChanged writes the same 1/0 encoding.
            GameData.Instance.AutoDialog = PlayerPrefs.GetInt("AutoDialog", 0) == 1 ? true : false;
        }

        /// <summary>
        /// Each call instantiates a fresh popup; nothing here reuses or tracks earlier instances.
        /// </summary>
        public void OpenEnergiKebaikan(int energiKebaikan, int currentEnergiKebaikan, UnityAction OnClosed)
        {
            UIEnergiKebaikan ui = Instantiate(_energiKebaikanPrefab);
            // Passing false keeps the prefab's local RectTransform values rather than adjusting
            // them to preserve its world position under the new parent.
            ui.transform.SetParent(_energiKebaikanHolder, false);

            // Pass action callback
            ui.OnClosed = OnClosed;

            // Open
            ui.Open(energiKebaikan, currentEnergiKebaikan);
        }

        [ContextMenu("Open Energi Kebaikan")]
        public void OpenEnergiKebaikanTest()
        {
            OpenEnergiKebaikan(100, 10000, null);
        }

        public void OpenSettingPanel(bool isAutoDialogOn)
        {
            // The loaded asset is replaced in the field by its clone on the next line, so only the
            // clone is parented and shown.
            _setting = Resources.Load<UISetting>("UI/UI Setting");
            _setting = Instantiate<UISetting>(_setting);

            _setting.transform.SetParent(_UIHolder, false);
            _setting.OnOpened = () =>
            {
                if (OnUISettingOpened != null)
                    OnUISettingOpened();
            };
            _setting.OnClosed = () =>
            {
                if (OnUISettingClosed != null)
                    OnUISettingClosed();
            };

            // Init must run before OpenSettingPanel, since it fetches the PopupAnimator that
            // OpenSettingPanel reads and leaves the panel closed so the IsOpen guard lets the open
            // through.
            _setting.Init();
            _setting.OnAutoDialogChanged = OnAutoDialogChanged;

            _setting.OpenSettingPanel(isAutoDialogOn);
        }

        /// <summary>
        /// Called by the setting panel on every auto-dialog toggle; Save flushes the preference at
        /// once rather than waiting for application quit.
        /// </summary>
        private void OnAutoDialogChanged(bool isOn)
        {
            GameData.Instance.AutoDialog = isOn;
            UnityEngine.PlayerPrefs.SetInt("AutoDialog", isOn ? 1 : 0);
            UnityEngine.PlayerPrefs.Save();
        }

    }
}
