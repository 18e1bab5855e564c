/*
 * Mirrors the enabled and active state of the TwoWayInteractionObject on the same GameObject into
 * the Animator's "Enabled" parameter. Awake wires both callbacks, so that component must be
 * present.
 */
namespace GARRETRA.PAC
{
    using GARRETRA.PAC.Attributes;
    using UnityEngine;
    using UnityEngine.Events;

    public class Trivia : MonoBehaviour
    {
        [SerializeField]
        private Animator _anim;

        private TwoWayInteractionObject _object;

        private const string _enableAnimParameter = "Enabled";

        private void Awake()
        {
            _object = GetComponent<TwoWayInteractionObject>();
            _object.OnEnabled = OnEnabled;
            _object.OnActive = OnActive;
        }

        private void Update()
        {

        }

        private void OnDestroy()
        {
            _anim = null;
            _object = null;
        }

        /// <summary>
        /// Either callback overwrites the same parameter, so the most recent call decides the
        /// state.
        /// </summary>
        private void OnActive(bool status)
        {
            _anim.SetBool(_enableAnimParameter, status);
        }

        private void OnEnabled(bool status)
        {
            _anim.SetBool(_enableAnimParameter, status);
        }
    }
}
