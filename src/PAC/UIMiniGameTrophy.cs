/*
 * Shows one star object per point earned and hides the rest.
 */
using UnityEngine;

namespace GARRETRA.PAC {
    public class UIMiniGameTrophy : MonoBehaviour {
        [SerializeField] private RectTransform[] _stars;
        private void OnDestroy() {
            _stars = null;
        }
        /// <summary>
        /// With 3 stars and star = 2, indexes 0 and 1 are shown and 2 is hidden. Zero or less hides
        /// all, and a value beyond the length shows all.
        /// </summary>
        public void InitView(int star, bool completed) {
            for (int i = 0; i < _stars.Length; i++) {
                _stars[i].gameObject.SetActive(i < star);
            }
        }
    }
}
