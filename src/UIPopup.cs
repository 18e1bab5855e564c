using UnityEngine;
using UnityEngine.Events;

namespace GARRETRA
{
    /// <summary>
    /// A popup panel: Init hides it, Open shows it and raises OnOpened, Close hides it and raises
    /// OnClosed. It stays, so it can be opened again.
    /// </summary>
    public class UIPopup : MonoBehaviour
    {
        public UnityAction OnOpened;
        public UnityAction OnClosed;

        public virtual void Init()
        {
            gameObject.SetActive(false);
        }

        public void Open()
        {
            gameObject.SetActive(true);
            if (OnOpened != null)
                OnOpened();
        }

        public void Close()
        {
            gameObject.SetActive(false);
            if (OnClosed != null)
                OnClosed();
        }
    }
}
