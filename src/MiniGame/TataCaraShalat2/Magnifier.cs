/*
 * Shows its GameObject at full scale after one second of continuous press, and hides it at zero
 * scale otherwise. AddHoldDuration starts the press, Update counts the held time, and
 * ResetHoldDuration hides the object and clears the count.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GARRETRA.MiniGame.TataCaraShalat2
{
    public class Magnifier : MonoBehaviour
    {
        private Vector3 _hideObject = new Vector3(0f, 0f, 0f);
        private Vector3 _showObject = new Vector3(1f, 1f, 1f);
        private float _holdDuration;
        private bool _isPressed = false;

        private void Start()
        {
            transform.localScale = _hideObject;
        }

        private void Update()
        {
            if (_isPressed)
            {
                // Time stops accumulating once it reaches one second; from then on the object
                // stays shown for as long as the press lasts.
                if (_holdDuration < 1f)
                    _holdDuration += Time.deltaTime;
                else
                    transform.localScale = _showObject;
            }
        }

        public void AddHoldDuration()
        {
            _isPressed = true;
        }

        public void ResetHoldDuration()
        {
            _isPressed = false;
            this.transform.localScale = _hideObject;
            _holdDuration = 0f;
        }
    }
}
