/*
 * Restyles the slider's slots every frame by their world distance from the slider centre. Items
 * shrink as they move away, only the centred one is interactable and shows its Splash child, and a
 * select sound plays for item changes that did not come from the step buttons. Both slider
 * callbacks are assigned directly, replacing any earlier listener.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using GARRETRA.Utility;

namespace GARRETRA
{
    public class MainMenuLoopItemViewer : MonoBehaviour
    {
        [SerializeField] LoopItemSlider _loopSlider;
        [SerializeField] RangeValueFloat _scale;

        void Awake ()
        {
            _loopSlider.OnViewUpdate = UpdateView;
            _loopSlider.OnItemChanged = OnItemChanged;
        }

        void OnDestroy ()
        {
            _loopSlider = null;
            _scale = null;
        }

        void UpdateView ()
        {
            for (int i = 0; i < _loopSlider.ViewSlots.Length; i++) 
            {
                float delta = Mathf.Abs (_loopSlider.CenterPositionX - _loopSlider.ViewSlots [i].transform.position.x);
                // At the centre ratio is 0 and the scale is _scale.Max; half a slot away it is
                // halfway to _scale.Min; a slot or more away it stays at Min.
                float ratio = Mathf.Clamp01 (delta / _loopSlider.WidthInWorldPosition);
                _loopSlider.ViewSlots [i].transform.localScale = Vector3.one * Mathf.Lerp (_scale.Max, _scale.Min, ratio);
                _loopSlider.ViewSlots[i].GetComponent<Button> ().interactable = ratio < 0.1f;

                Transform splashTransform = _loopSlider.ViewSlots [i].transform.Find ("Splash");
                if (splashTransform != null)
                    splashTransform.gameObject.SetActive (ratio < 0.1f);
            }
        }

        private void OnItemChanged (bool isActionFromButton)
        {
            if (!isActionFromButton)
                AudioManager.Instance.PlaySFX ("select", false);
        }
    }
}
