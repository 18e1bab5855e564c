/*
 * Shows or hides a click-area object in step with the TwoWayInteractionObject on the same
 * GameObject. Awake routes both its enabled and active callbacks to the same SetActive call.
 */
namespace GARRETRA.PAC
{
    using UnityEngine;
    using UnityEngine.Events;

    public class ToyBox : MonoBehaviour
    {
        [SerializeField]
        private GameObject _clickArea;
        private TwoWayInteractionObject _object;

        private void Awake()
        {
            _object = GetComponent<TwoWayInteractionObject>();
            _object.OnEnabled = OnEnabled;
            _object.OnActive = OnActive;
        }

        private void OnDestroy()
        {
            _clickArea = null;
            _object = null;
        }

        /// <summary>
        /// Both callbacks share one target, so whichever fired last decides whether the click area
        /// is active.
        /// </summary>
        private void OnActive(bool status)
        {
            _clickArea.SetActive(status);
        }

        private void OnEnabled(bool status)
        {
            _clickArea.SetActive(status);
        }
    }
}
