/*
 * Sets up a real-life quest trophy slot from three flags checked in priority order: disabled,
 * completed, then whether activation is allowed. Each state sets the quest icon and the completed
 * mark, and decides whether the info button animates. In every state the info button gets the
 * given action.
 */
using GARRETRA.Utility;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GARRETRA
{
    public class UIAchievementRealLifeQuestTrophy : MonoBehaviour
    {
        [SerializeField]
        private Image
            _completed;
        [SerializeField]
        private Image
            _icon;
        [SerializeField]
        private Sprite
            _activeBackground;
        [SerializeField]
        private Sprite
            _deactiveBackground;
        [SerializeField]
        private Sprite
            _activeRealLifeQuestIcon;
        [SerializeField]
        private Sprite
            _deactiveRealLifeQuestIcon;
        [SerializeField]
        private Button
            _infoButton;

        private void OnDestroy()
        {
            _completed = null;
            _icon = null;
            _activeBackground = null;
            _deactiveBackground = null;
            _activeRealLifeQuestIcon = null;
            _deactiveRealLifeQuestIcon = null;
            _infoButton = null;
        }

        /// <summary>
        /// enabled=false wins over completed, and completed wins over enabledActivatingRealLife.
        /// For example, (true, false, true) is the only combination that turns the button's
        /// Animator on.
        /// </summary>
        public void InitView(bool enabled, bool completed, bool enabledActivatingRealLife, UnityAction Action)
        {
            if (!enabled)
            {
                _completed.gameObject.SetActive(false);
                _icon.sprite = _deactiveRealLifeQuestIcon;
                _infoButton.transition = Selectable.Transition.None;
                _infoButton.GetComponent<Animator>().enabled = false;
                // With the Animator off, the child named Renderer is reset to unit scale so it
                // isn't left at an animated scale. The button needs both an Animator and a direct
                // child with that name.
                _infoButton.transform.Find("Renderer").localScale = Vector3.one;
            }
            else if (completed)
            {
                _completed.gameObject.SetActive(true);
                _icon.sprite = _activeRealLifeQuestIcon;
                _infoButton.transition = Selectable.Transition.None;
                _infoButton.GetComponent<Animator>().enabled = false;
                _infoButton.transform.Find("Renderer").localScale = Vector3.one;
            }
            else if (enabledActivatingRealLife)
            {
                _completed.gameObject.SetActive(false);
                _icon.sprite = _activeRealLifeQuestIcon;
                _infoButton.transition = Selectable.Transition.Animation;
                // In this branch the Animator drives the Renderer scale, so no reset is done.
                _infoButton.GetComponent<Animator>().enabled = true;
            }
            else
            {
                _completed.gameObject.SetActive(false);
                _icon.sprite = _activeRealLifeQuestIcon;
                _infoButton.transition = Selectable.Transition.None;
                _infoButton.GetComponent<Animator>().enabled = false;
                _infoButton.transform.Find("Renderer").localScale = Vector3.one;
            }
            // The action is attached in every branch, including the disabled one.
            _infoButton.SetButtonAction(Action);
        }
    }
}
