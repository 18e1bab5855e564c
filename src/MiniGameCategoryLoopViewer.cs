/*
 * Highlights one category slot in a looping slider. Awake registers OnViewUpdate as the slider's
 * view-update callback, and Select stores an index and reapplies the highlight at once.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using GARRETRA.Data.UI;
using GARRETRA.Data;
using GARRETRA.AssetBundleSystem;

namespace GARRETRA
{
    public class MiniGameCategoryLoopViewer : MonoBehaviour
    {
        #region 衝 Serialized Fields
        [SerializeField]
        private LoopItemSlider _loopSlider;
        #endregion

        [SerializeField]
        private int _currentSelected;

        #region 衝 Unity Monobehaviour Function
        private void Awake() {
            _loopSlider.OnViewUpdate = OnViewUpdate;
        }

        private void OnDestroy() {
            _loopSlider = null;
        }
        #endregion

        #region 衝 Loop Slider Callback
        private void OnViewUpdate() {
            var slots = _loopSlider.ViewSlots;
            for (var i = 0; i < slots.Length; i++) {
                var slot = slots[i];
                // A slot counts as selected only by its GameObject name; with _currentSelected 3,
                // "Item-3" is selected and every other visible slot is deselected.
                slot.GetComponent<UICategory>().SetSelected(slot.gameObject.name == "Item-" + _currentSelected);
            }
        }
        #endregion

        #region 衝 Loop Viewer Position Helper
        public void Select(int currentSelected){
            _currentSelected = currentSelected;
            // Calling the callback directly updates visible slots without waiting for the slider's
            // next update.
            OnViewUpdate();
        }
        #endregion
    }
}
