/*
 * Sets a trophy slot's icon and completed mark and wires its info button, which is clickable only
 * while the trophy is not completed.
 */
using GARRETRA.Utility;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GARRETRA
{
    public class UIAchievementTrophy : MonoBehaviour
    {
        [SerializeField]
        private Image
            _icon;
        [SerializeField]
        private Image
            _completed;
        [SerializeField]
        private Button
            _infoButton;

        private void OnDestroy()
        {
            _icon = null;
            _completed = null;
            _infoButton = null;
        }

        public void InitView(Sprite icon, bool completed, UnityAction Action)
        {
            _icon.sprite = icon;
            _completed.gameObject.SetActive(completed);
            InitInfoButton(completed, Action);

        }
        /// <summary>
        /// Overload that keeps whatever icon is already set.
        /// </summary>
        public void InitView(bool completed, UnityAction Action)
        {
            _completed.gameObject.SetActive(completed);
            InitInfoButton(completed, Action);
        }

        /// <summary>
        /// A completed trophy gets no new action; its button is only made non-interactable.
        /// </summary>
        private void InitInfoButton(bool completed, UnityAction Action)
        {
            if (completed)
            {
                _infoButton.interactable = false;
            }
            else
            {
                _infoButton.interactable = true;
                _infoButton.SetButtonAction(Action);
            }
        }
    }
}
