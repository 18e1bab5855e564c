/*
 * Shows a mini-game trophy's name and fills its row of stars: one star image is activated per
 * earned star and the rest are hidden. The name takes the completed color only when every star is
 * earned.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA
{
    public class UIAchievementMiniGameTrophy : MonoBehaviour
    {
        [SerializeField]
        private Text
            _name;
        [SerializeField]
        private Image[]
            _stars;
        [SerializeField]
        private Color
            _uncompletedColor;
        [SerializeField]
        private Color
            _completedColor;
        private void OnDestroy()
        {
            _name = null;
            _stars = null;
        }

        /// <summary>
        /// Completion needs star to equal the number of star images exactly. With three images,
        /// star 3 is completed and star 2 is not. A value above three shows all stars but keeps the
        /// uncompleted color, and zero or less hides every star.
        /// </summary>
        public void InitView(string trophyName, int star)
        {
            _name.text = trophyName;
            for (int i = 0; i < _stars.Length; i++)
            {
                if (i < star)
                {
                    _stars[i].gameObject.SetActive(true);
                }
                else
                {
                    _stars[i].gameObject.SetActive(false);
                }
            }
            if (star == _stars.Length)
            {
                _name.color = _completedColor;
            }
            else
            {
                _name.color = _uncompletedColor;
            }
        }
    }
}
