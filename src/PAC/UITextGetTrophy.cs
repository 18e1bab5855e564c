/*
 * Sets the title text of a trophy-earned notice.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.PAC {
    public class UITextGetTrophy : MonoBehaviour {
        [SerializeField] private Text _title;
        private void OnDestroy() {
            _title = null;
        }
        public void InitView(string title) {
            _title.text = title;
        }
    }
}
