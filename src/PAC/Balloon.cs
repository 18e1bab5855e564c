/*
 * Drives a balloon Animator from interaction callbacks and a timer. Awake registers handlers on
 * the sibling TwoWayInteractionObject, plus completion handlers when that object is a
 * MissionObject. OnEnabled and OnActive set the Enabled bool, and the completion handlers set and
 * clear Completed. Update alternates the Idle and Alert states using one shared timer.
 */
using UnityEngine;
using UnityEngine.Events;

namespace GARRETRA.PAC
{
    public class Balloon : MonoBehaviour
    {
        [SerializeField]
        private Animator _anim;
        [SerializeField]
        private float _idleDuration = 2f;
        [SerializeField]
        private float _alertDuration = 2f;

        private const string _alertAnimParameter = "Alert";
        private const string _completeAnimParameter = "Completed";
        private const string _enableAnimParameter = "Enabled";

        private float _currentDuration;
        private TwoWayInteractionObject _object;

        private void Awake()
        {
            // A TwoWayInteractionObject must be on the same GameObject, since its callbacks are
            // assigned right away.
            _object = GetComponent<TwoWayInteractionObject>();
            _object.OnEnabled = OnEnabled;
            _object.OnActive = OnActive;

            // Only mission objects expose completion callbacks, so with a plain interaction object
            // Completed is never set.
            if (_object is MissionObject)
            {
                ((MissionObject)_object).OnCompleted = OnCompleted;
                ((MissionObject)_object).OnResetCompleted = OnResetCompleted;
            }
        }

        private void Update()
        {
            AnimatorStateInfo state = _anim.GetCurrentAnimatorStateInfo(0);
            if (state.IsName("Idle"))
            {
                // Because the reset sits in the else branch, the switch fires on the first frame
                // after the timer reaches the duration. With the default 2 seconds and 0.5-second
                // frames, the timer reads 2.0 after four frames and Alert is set on the fifth.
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
            else if (_anim.GetCurrentAnimatorStateInfo(0).IsName("Alert"))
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
            // Enabling also clears Alert, so an enabled balloon starts from the non-alert state.
            if (status)
            {
                _anim.SetBool(_alertAnimParameter, false);
            }
        }

        private void OnCompleted()
        {
            _anim.SetBool(_completeAnimParameter, true);
        }

        private void OnResetCompleted()
        {
            _anim.SetBool(_completeAnimParameter, false);
        }
    }

}
