/*
 * Holds a tutorial panel, hidden in Awake, and its confirm button. SetConfirmTutorialBtn clears
 * the button's listeners and installs one that plays the "select" sound and then runs the given
 * action, so repeated calls replace the action instead of stacking it.
 */
using UnityEngine;
using GARRETRA.Utility;
using com.kleberswf.lib.core;
using UnityEngine.UI;
using UnityEngine.Events;

namespace GARRETRA.MiniGame
{
    public class UITutorial : MonoBehaviour
    {
        /* Fields */
        [SerializeField]
        private GameObject _panel;

        [SerializeField]
        private Button _confirmBtn;

        /* Getter & Setter */
        public GameObject Panel { get => _panel; set => _panel = value; }

        /* Destructors */
        private void OnDestroy()
        {
            _panel = null;
            _confirmBtn = null;
        }

        /* Public */
        public void SetConfirmTutorialBtn(UnityAction action)
        {
            _confirmBtn.onClick.RemoveAllListeners();
            _confirmBtn.onClick.AddListener(() =>
            {
                Singleton<AudioManager>.Instance.PlaySFX("select", false);
                action();
            });
        }

        /* Private Functions */
        private void Awake()
        {
            Panel.SetActive(false);
        }
    }
}
