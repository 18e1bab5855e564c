/*
 * Keeps an Image's AspectRatioFitter in step with the sprite the Image shows. Callers assign a new
 * sprite and then call ChangeImage. On the next Update the fitter's ratio is recalculated from the
 * sprite's bounds, or the image is made transparent when it has no sprite.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.MiniGame.TataCaraShalat2
{
    public class ImageTextFitter : MonoBehaviour
    {
        [SerializeField]
        private AspectRatioFitter _ratioFitter;

        private Image _imageToFit;
        private Sprite _sourceImage;
        private Color _hide = new Color(1f, 1f, 1f, 0f);
        private Color _show = new Color(1f, 1f, 1f, 1f);

        private bool _shouldChangeImage;

        private void Start()
        {
            // Width drives height, so the image always fills its width and grows or shrinks
            // vertically. Start needs the Image to already have a sprite.
            _ratioFitter.aspectMode = AspectRatioFitter.AspectMode.WidthControlsHeight;
            _imageToFit = GetComponent<Image>();
            // Extents are half-sizes, so their ratio equals width over height. For example, a 400
            // by 100 sprite gives extents 200 and 50, which is a ratio of 4.
            _ratioFitter.aspectRatio = _imageToFit.sprite.bounds.extents.x / _imageToFit.sprite.bounds.extents.y;
        }

        

        private void Update()
        {
            if (_shouldChangeImage)
            {
                if (_imageToFit.sprite != null)
                {
                    _imageToFit.color = _show;
                    _ratioFitter.aspectRatio = _imageToFit.sprite.bounds.extents.x / _imageToFit.sprite.bounds.extents.y;
                }
                else
                {
                    _imageToFit.color = _hide;
                }

                _shouldChangeImage = false;
            }
        }



        private void OnDestroy()
        {
            _ratioFitter = null;
            _imageToFit = null;
            _sourceImage = null;
        }

        /// <summary>
        /// Only raises a flag; the resize happens in the next Update, once per call however many
        /// calls are made.
        /// </summary>
        public void ChangeImage()
        {
            _shouldChangeImage = true;
        }
    }


}
