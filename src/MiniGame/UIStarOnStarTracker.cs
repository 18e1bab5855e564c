/*
 * One star marker on the score slider. SetOn runs once per marker: it moves the shared explosion
 * rect onto this star, deactivating it first and reactivating it after, then fires the animator's
 * "On" trigger. Once _on is set, later calls return immediately.
 */
using GARRETRA.Utility;
using UnityEngine;

namespace GARRETRA.MiniGame
{
    public class UIStarOnStarTracker : MonoBehaviour
    {
        /* Fields */
        [SerializeField]
        private bool _on;

        [SerializeField]
        private RectTransform _rect;

        [SerializeField]
        private Animator _anim;
        private const string _onAnimKey = "On";

        /* Getter Setter */
        public RectTransform Rect
        {
            get { return _rect; }
            set { _rect = value; }
        }

        /* Destructors */
        private void OnDestroy()
        {
            _rect = null;
            _anim = null;
        }

        /* Public Functions */
        public void SetOn(RectTransform particle)
        {
            if (_on) { return; }

            particle.gameObject.SetActive(false);
            // The particle is hidden while it is repositioned, then shown again at this star's
            // anchored position.
            particle.anchoredPosition = _rect.anchoredPosition;
            particle.gameObject.SetActive(true);
            _on = true;
            _anim.SetTrigger(_onAnimKey);
        }

    }
}
