using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA
{
    /// <summary>
    /// The list of mini-games.
    /// </summary>
    public class UIMiniGameMenu : UIPopup
    {
        [SerializeField] private ScrollRect _scrollRect;
        [SerializeField] private Button _backBtn;

        public RectTransform ItemHolder { get { return _scrollRect.content; } }

        public override void Init()
        {
            base.Init();
            _backBtn.onClick.AddListener(Close);
        }

        /// <summary>
        /// Scrolls the list by the offset.
        /// </summary>
        public void AddScroll(Vector3 offset)
        {
            _scrollRect.content.anchoredPosition += new Vector2(offset.x, offset.y);
        }
    }
}
