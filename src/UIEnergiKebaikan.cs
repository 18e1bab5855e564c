using GARRETRA.Utility;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GARRETRA
{
    /// <summary>
    /// Popup that shows the energi kebaikan just earned and the new total; it goes away when
    /// closed.
    /// </summary>
    public class UIEnergiKebaikan : MonoBehaviour
    {
        [SerializeField] private Text _energiKebaikanText;
        [SerializeField] private Text _currentEnergiKebaikanText;
        [SerializeField] private Button _closeBtn;

        public UnityAction OnClosed;

        public void Open(int energiKebaikan, int currentEnergiKebaikan)
        {
            _energiKebaikanText.text = "+" + energiKebaikan;
            _currentEnergiKebaikanText.text = currentEnergiKebaikan.ToString();
            UIUtility.SetButtonAction(_closeBtn, Close);
            gameObject.SetActive(true);
        }

        private void Close()
        {
            if (OnClosed != null)
                OnClosed();
            Destroy(gameObject);
        }
    }
}
