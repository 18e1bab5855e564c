/*
 * Shows an encyclopedia entry's title and explanation. One second after each enable, it resets the
 * scroll view through UIUtility.ResetScroll.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using GARRETRA.Utility;

namespace GARRETRA.PAC {
    public class UIIslamicEncyclopedia : MonoBehaviour {
        [SerializeField] private Text _name, _explanation;
        [SerializeField] private ScrollRect _scroll;
        private void OnDestroy() {
            _name = null;
            _explanation = null;
            _scroll = null;
        }
        /// <summary>
        /// A null or empty explanation writes an empty string, so text from a previously shown
        /// entry does not remain.
        /// </summary>
        public void InitView(string title, string explanation) {
            _name.text = title;
            if (!string.IsNullOrEmpty(explanation)) {
                _explanation.text = explanation;
            } else
            _explanation.text = string.Empty;
        }

        private void OnEnable() {
            Debug.LogFormat("Onenable");
            StartCoroutine(ResetScroll());
        }

        /// <summary>
        /// The one-second wait runs on this object, so disabling it before the second ends stops
        /// the coroutine and the scroll is not reset.
        /// </summary>
        IEnumerator ResetScroll() {
            yield return new WaitForSeconds(1f);
            UIUtility.ResetScroll(_scroll);
        }

    }
}
