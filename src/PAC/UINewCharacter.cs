/*
 * Fills a new-character popup with a title, an explanation and an icon instantiated from a prefab.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.PAC {
    public class UINewCharacter : MonoBehaviour {
        [SerializeField] private Text _name, _explanation;
        [SerializeField] private RectTransform _iconHolder;

        private void OnDestroy() {
            _name = null;
            _explanation = null;
            _iconHolder = null;
        }

        /// <summary>
        /// An empty explanation leaves the previous text in place. Only the first child of the
        /// holder is removed, and Destroy takes effect at the end of the frame. The new icon is
        /// parented with worldPositionStays false, so it keeps the prefab's local layout.
        /// </summary>
        public void InitView(string title, string explanation, GameObject iconPrefab) {
            _name.text = title;
            if (!string.IsNullOrEmpty(explanation))
                _explanation.text = explanation;

            if (_iconHolder.childCount > 0) {
                Destroy(_iconHolder.GetChild(0).gameObject);
            }

            if (iconPrefab != null) {
                GameObject icon = Instantiate(iconPrefab);
                icon.transform.SetParent(_iconHolder, false );
            }
        }
    }
}
