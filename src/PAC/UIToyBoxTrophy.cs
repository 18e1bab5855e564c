/*
 * A trophy view that also shows a progress count before setting its icon.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.PAC {
    public class UIToyBoxTrophy : UITrophy {
        [SerializeField] private Text _text;
        private void OnDestroy() {
            _text = null;
        }
        /// <summary>
        /// amount 3 and max 10 give "3 / 10". The text is optional, and the icon is set by
        /// UITrophy.InitView.
        /// </summary>
        public void InitView(int amount, int max, bool completed) {
            if (_text != null) {
                _text.text = string.Format("{0} / {1}", amount, max);
            }
            InitView(completed);
        }
    }
}
