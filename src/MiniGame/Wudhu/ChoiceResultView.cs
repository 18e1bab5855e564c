using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.MiniGame.Wudhu
{
    /// <summary>
    /// Pop-up that tells the player whether the tapped step was right: it shows the step's symbol
    /// in ImageHolder for _showDuration seconds, then hides again.
    /// </summary>
    public class ChoiceResultView : MonoBehaviour
    {
        [SerializeField]
        private GameObject _panel;
        [SerializeField]
        private Image _imageHolder;
        [SerializeField]
        private float _showDuration = 1f;

        public Image ImageHolder
        {
            get { return _imageHolder; }
            set { _imageHolder = value; }
        }

        private void OnDestroy()
        {
            _panel = null;
            _imageHolder = null;
        }

        public IEnumerator ShowResult()
        {
            _panel.SetActive(true);
            yield return new WaitForSeconds(_showDuration);
            _panel.SetActive(false);
        }
    }
}
