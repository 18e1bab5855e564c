/*
 * Tracks whether the player stands inside this trigger. A collider tagged "Player" that enters
 * hands its transform to a TwoWayInteractionObject, and clears it again on leaving. Awake looks
 * that object up in the parents only when the parent is tagged "Balloon Popup"; otherwise the
 * serialized reference is used.
 */
namespace GARRETRA.PAC
{
    using Pathfinding;
    using UnityEngine;

    public class PlayerCollideDetector : MonoBehaviour
    {
        private Transform _player;
        const string _playerTag = "Player";
        [SerializeField]
        private TwoWayInteractionObject _balloonPopup;

        void Awake()
        {
            // This needs a parent transform, because the tag check reads transform.parent
            // directly.
            if (transform.parent.tag == "Balloon Popup")
            {
                _balloonPopup = GetComponentInParent<TwoWayInteractionObject>();
            }
        }

        void OnDestroy()
        {
            _balloonPopup = null;
            _player = null;
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            if (other.tag == _playerTag)
            {
                if (_balloonPopup != null)
                {
                    _balloonPopup.Player = other.transform;
                }
            }
        }

        void OnTriggerExit2D(Collider2D other)
        {
            if (other.tag == _playerTag)
            {
                if (_balloonPopup != null)
                {
                    _balloonPopup.Player = null;
                }
            }
        }
    }
}
