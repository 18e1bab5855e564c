/*
 * Fills a new-trivia popup with title, explanation and icon sprite.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.PAC {
    public class UINewTrivium : MonoBehaviour {
        [SerializeField] private Text _name, _explanation;
        [SerializeField] private Image _icon;
        private void OnDestroy() {
            _name = null;
            _explanation = null;
            _icon = null;
        }
        public void InitView(string title, string explanation, Sprite icon) {
            _name.text = title;
            // A null or empty explanation clears the text rather than keeping the previous one.
            if (!string.IsNullOrEmpty(explanation)) {
                _explanation.text = explanation;
            } else
                _explanation.text = string.Empty;
            _icon.sprite = icon;
        }
    }
}
