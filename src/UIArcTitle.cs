/*
 * Shows an arc's title icon by assigning the given sprite to its image.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA
{
    public class UIArcTitle : MonoBehaviour
    {
        [SerializeField]
        private Image
            _iconHolder;

        private void OnDestroy()
        {
            _iconHolder = null;
        }

        public void InitView(Sprite icon)
        {
            _iconHolder.sprite = icon;
        }
    }
}
