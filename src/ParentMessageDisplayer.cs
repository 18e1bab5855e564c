/*
 * Singleton UI panel that shows a titled message, opening and closing it through the Animator's
 * "Open" and "Close" triggers. SetCounter shows a count badge and makes the button clickable only
 * for positive counts, and SetEnable shows or hides the button. Close raises OnPanelClosed before
 * starting the close animation. Awake hides the button and wires the close button; while
 * _enableFeature is off, Update forces the panel disabled every frame.
 */
namespace GARRETRA
{
    using UnityEngine;
    using UnityEngine.UI;
    using com.kleberswf.lib.core;

    public class ParentMessageDisplayer : Singleton<ParentMessageDisplayer>
    {
        [SerializeField]
        private Text _titleHolder;
        [SerializeField]
        private Text _messageHolder;
        [SerializeField]
        private Text _counterText;
        [SerializeField]
        private Button _parentMessageButton;
        [SerializeField]
        private Button _closeMessageButton;
        [SerializeField]
        private GameObject _counterMessagePanel;
        /// <summary>
        /// When this is off, any SetEnable(true) is undone on the next Update.
        /// </summary>
        [SerializeField]
        private bool _enableFeature = true;
        [SerializeField]
        private bool _enabled;

        private Animator _animator;

        // Attributes
        public Button ParentMessageButton
        {
            get { return _parentMessageButton; }
            set { _parentMessageButton = value; }
        }

        public UnityEngine.Events.UnityAction OnPanelClosed;


        public void SetEnable(bool status)
        {
            _enabled = status;
            _parentMessageButton.gameObject.SetActive(status);
        }

        protected override void Awake()
        {
            base.Awake();

            _animator = GetComponent<Animator>();

            // The close listener is added once here, and SetParentMessageButtonAction leaves it
            // untouched.
            _closeMessageButton.onClick.AddListener(Close);

            // The button stays hidden until SetEnable(true) is called.
            _parentMessageButton.gameObject.SetActive(false);
        }


        // Privates

        private void Update()
        {
            if (!_enableFeature)
                SetEnable(false);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            _titleHolder = null;
            _messageHolder = null;
            _counterText = null;
            _parentMessageButton = null;
            _closeMessageButton = null;
            _counterMessagePanel = null;
            _animator = null;
        }

        public void ShowText(string title, string message)
        {
            _titleHolder.text = title;
            _messageHolder.text = message;

            _animator.SetTrigger("Open");
        }

        public void SetCounter(int count)
        {
            // Jika counter lebih dari 0
            if (count > 0)
            {
                // Aktifkan panel counter
                _parentMessageButton.interactable = true;
                // Example: a count of 3 shows "3". A count of 0 or a negative one hides the badge
                // and makes the button unclickable, and the old text is left as it was.
                _counterMessagePanel.SetActive(true);

                // Set Value counter
                _counterText.text = count.ToString();
            }
            else
            {
                // Jika counter = 0 Menonaktifkan panel counter
                _parentMessageButton.interactable = false;
                _counterMessagePanel.SetActive(false);
            }
        }

        public void Close()
        {
            if (OnPanelClosed != null)
                OnPanelClosed();

            _animator.SetTrigger("Close");
        }

        public void SetParentMessageButtonAction(UnityEngine.Events.UnityAction action)
        {
            // Earlier actions are removed, so only the most recent one runs on click.
            _parentMessageButton.onClick.RemoveAllListeners();
            _parentMessageButton.onClick.AddListener(action);
        }
    }
}
