/*
 * Fills a new good-deed-card popup by assigning the given title, explanation and sprite directly,
 * with no checks for empty or null values.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.PAC {
    public class UINewKartuKebaikan : MonoBehaviour {
        [SerializeField] private Text _name, _explanation;
        [SerializeField] private Image _icon;
        private void OnDestroy() {
            _name = null;
            _explanation = null;
            _icon = null;
        }
        public void InitView(string title, string explanation, Sprite icon) {
            _name.text = title;
            _explanation.text = explanation;
            _icon.sprite = icon;
        }
    }
}
