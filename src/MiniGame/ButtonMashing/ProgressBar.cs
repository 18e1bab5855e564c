/*
 * Draws race progress as a slider with a player icon and a rival icon, fed by
 * GameManager.UpdatePositions with each runner's fraction of the finish distance.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.MiniGame.ButtonMashing
{
    public class ProgressBar : MonoBehaviour
    {
        [SerializeField]
        private RectTransform _playerIcon;
        [SerializeField]
        private RectTransform _rivalIcon;
        [SerializeField]
        private Slider _progressSlider;

        private float _sliderWidth;
        private static ProgressBar _instance;
        public static ProgressBar Instance
        {
            get { return _instance; }
        }

        private void Awake()
        {
            if (_instance == null)
            {
                _instance = this;
            }
            else
            {
                Destroy(_instance);
            }
        }

        /// <summary>
        /// The slider width is read once in Start and scales every later icon position.
        /// </summary>
        private void Start()
        {
            _sliderWidth = _progressSlider.GetComponent<RectTransform>().rect.width;
        }

        private void OnDestroy()
        {
            _playerIcon = null;
            _rivalIcon = null;
            _progressSlider = null;
            _instance = null;
        }

        /// <summary>
        /// The slider takes the player fraction directly. The player icon adds an offset that
        /// shrinks from 20 to 0, e.g. width 600 and 0.5 give 300 + 10 = 310, while the rival icon
        /// is just fraction × width.
        /// </summary>
        public void UpdateProgress(float player, float rival)
        {
            _progressSlider.value = player;
            _playerIcon.anchoredPosition = new Vector2(player * _sliderWidth + (20 - 20 * player), 0);
            _rivalIcon.anchoredPosition = new Vector2(rival * _sliderWidth, 0);
        }
    }
}
