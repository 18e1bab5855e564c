/*
 * Shows a word's hint text and optional image, and hides or shows a covering correct-answer panel.
 * SetPanel hides that panel for a new word, while DeactivatePanel, despite its name, shows it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.MiniGame.WordGame
{
    public class HintPanel : MonoBehaviour
    {
        [SerializeField] Text _hintText;
        [SerializeField] Image _hintImage;
        [SerializeField] Image _correctPanel;

        /// <summary>
        /// True once the correct panel is showing, i.e. after DeactivatePanel.
        /// </summary>
        public bool Enabled { get { return _correctPanel.gameObject.activeInHierarchy; } }

        void OnDestroy()
        {
            _hintText = null;
            _hintImage = null;
            _correctPanel = null;
        }

        public void SetPanel(string text, Sprite image)
        {
            _hintText.text = text;
            if (image != null)
            {
                _hintImage.sprite = image;
                _hintImage.color = Color.white;
            }
            else
                _hintImage.color = new Color(0f, 0f, 0f, 0f);
            _correctPanel.gameObject.SetActive(false);
        }

        public void DeactivatePanel()
        {
            _correctPanel.gameObject.SetActive(true);
        }
    }
}
