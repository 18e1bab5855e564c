/*
 * Shows one of two sprites depending on whether a trophy is completed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.PAC {
    public class UITrophy : MonoBehaviour {
        [SerializeField] protected Image _iconHolder;
        [SerializeField] protected Sprite _activeIcon, _deactiveIcon;
        private void OnDestroy() {
            _iconHolder = null;
            _activeIcon = _deactiveIcon = null;
        }
        /// <summary>
        /// A false value gives _deactiveIcon and a true value gives _activeIcon.
        /// </summary>
        public void InitView(bool completed) {
            _iconHolder.sprite = completed == false ? _deactiveIcon : _activeIcon;
        }
    }
}
