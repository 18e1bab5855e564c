/*
 * Drives an Animator for a sparkle marker on an interactive object. Awake hooks this component's
 * handlers into the TwoWayInteractionObject on the same GameObject, so that component must be
 * present. Enable and active callbacks set the "Enabled" flag. Mission completion callbacks are
 * hooked only when that object is a MissionObject. While the Animator sits in its Idle or Alert
 * state, Update runs a timer that switches between the two after the configured durations.
 */
namespace GARRETRA.PAC
{
    using GARRETRA.PAC.Attributes;
    using UnityEngine;
    using UnityEngine.Events;

    public class Sparkle : MonoBehaviour
    {
        [SerializeField]
        private Animator _anim;

        [SerializeField]
        private float _idleDuration = 2f;

        [SerializeField]
        private float _alertDuration = 2f;

        /// <summary>
        /// One timer shared by the Idle and Alert phases. It is reset to zero at each switch, so
        /// each phase times itself from that point.
        /// </summary>
        private float _currentDuration;
        private TwoWayInteractionObject _object;

        private const string _alertAnimParameter = "Alert";
        private const string _completeAnimParameter = "Completed";
        private const string _enableAnimParameter = "Enabled";

        private void Awake()
        {
            _object = GetComponent<TwoWayInteractionObject>();
            _object.OnEnabled = OnEnabled;
            _object.OnActive = OnActive;

            // Completion handlers are hooked only for MissionObject instances, so plain
            // interaction objects never trigger the completed animation.
            if (_object is MissionObject)
            {
                ((MissionObject)_object).OnCompleted = OnCompleted;
                ((MissionObject)_object).OnResetCompleted = OnResetCompleted;
            }
        }

        private void Update()
        {
            // Only layer 0 is checked. In any state other than Idle or Alert, the timer is left as
            // it is.
            AnimatorStateInfo info = _anim.GetCurrentAnimatorStateInfo(0);

            if (info.IsName("Idle"))
            {
                // With _idleDuration 2 at 60 fps, the timer grows for about 120 frames. On the
                // first frame it reaches 2, it resets and sets Alert true. Alert then counts the
                // same way before Alert is cleared.
                if (_currentDuration < _idleDuration)
                {
                    _currentDuration += Time.deltaTime;
                }
                else
                {
                    _currentDuration = 0;
                    _anim.SetBool(_alertAnimParameter, true);
                }
            }
            else if (_anim.GetCurrentAnimatorStateInfo(0).IsName(_alertAnimParameter))
            {
                if (_currentDuration < _alertDuration)
                {
                    _currentDuration += Time.deltaTime;
                }
                else
                {
                    _currentDuration = 0;
                    _anim.SetBool(_alertAnimParameter, false);
                }
            }
        }

        private void OnDestroy()
        {
            _anim = null;
            _object = null;
        }

        private void OnActive(bool status)
        {
            _anim.SetBool(_enableAnimParameter, status);
        }

        private void OnEnabled(bool status)
        {
            _anim.SetBool(_enableAnimParameter, status);

            // Enabling clears Alert, so the marker leaves the alert cycle. Disabling leaves Alert
            // unchanged.
            if (status)
            {
                _anim.SetBool(_alertAnimParameter, false);
            }
        }

        private void OnCompleted()
        {
            _anim.SetTrigger(_completeAnimParameter);
        }

        private void OnResetCompleted()
        {
            _anim.SetBool(_completeAnimParameter, false);
        }
    }
}
