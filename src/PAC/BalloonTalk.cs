/*
 * Runs the same Idle and Alert timer as the plain balloon, but only while the balloon has not been
 * clicked. Awake also registers OnTargetSet on the TwoWayInteractionObject. A non-null target
 * calls Clicked, which moves to Waiting, fires the Clicked trigger, sets the Waiting bool and
 * plays the click sound. A null target calls NotClicked, which lets the timer resume.
 * WaitingCompleted only clears the Waiting bool.
 */
using UnityEngine;
using UnityEngine.Events;

namespace GARRETRA.PAC
{
    public class BalloonTalk : MonoBehaviour
    {
        [SerializeField]
        private Animator _anim;
        [SerializeField]
        private float _idleDuration = 2f;
        [SerializeField]
        private float _alertDuration = 2f;
        [SerializeField]
        private AudioDetail _clickedSFX;

        public enum ClickState
        {
            NotClicked,
            Clicked,
            Waiting
        }

        private const string _alertAnimParameter = "Alert";
        private const string _completeAnimParameter = "Completed";
        private const string _enableAnimParameter = "Enabled";
        private const string _clicked = "Clicked";
        private const string _waiting = "Waiting";

        private float _currentDuration;
        private TwoWayInteractionObject _object;
        /// <summary>
        /// Starts as NotClicked, so the alert timer runs from the first frame.
        /// </summary>
        private ClickState _state = ClickState.NotClicked;

        private void Awake()
        {
            _object = GetComponent<TwoWayInteractionObject>();
            _object.OnEnabled = OnEnabled;
            _object.OnActive = OnActive;
            _object.OnTargetSet = OnTargetSet;

            if (_object is MissionObject)
            {
                ((MissionObject)_object).OnCompleted = OnCompleted;
                ((MissionObject)_object).OnResetCompleted = OnResetCompleted;
            }
        }

        private void Update()
        {
            // While Waiting, the timer is frozen at its current value and continues from there
            // after NotClicked.
            if (_state == ClickState.NotClicked)
            {
                AnimatorStateInfo state = _anim.GetCurrentAnimatorStateInfo(0);
                if (state.IsName("Idle"))
                {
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
        }

        private void OnDestroy()
        {
            _anim = null;
            _clickedSFX = null;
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

        private void OnTargetSet(Transform target)
        {
            // Only whether a target is present picks the branch; which transform is passed makes
            // no difference.
            if (target == null)
            {
                NotClicked();
            }
            else
            {
                Clicked();
            }
        }

        /// <summary>
        /// ContextMenu lets this method, like NotClicked, also be run by hand from the component's
        /// menu in the editor.
        /// </summary>
        [ContextMenu("Clicked")]
        public void Clicked()
        {
            _state = ClickState.Waiting;
            _anim.SetTrigger(_clicked);
            _anim.SetBool(_waiting, true);
            // Each call plays the sound again, including a repeated non-null target while already
            // Waiting.
            AudioManager.Instance.PlaySFX(_clickedSFX);
        }

        [ContextMenu("Not Clicked")]
        public void NotClicked()
        {
            // Only the state changes; Animator parameters such as Waiting are left as they are.
            _state = ClickState.NotClicked;
        }

        /// <summary>
        /// Clears the Waiting bool but leaves _state at Waiting, so the alert timer stays paused
        /// until NotClicked.
        /// </summary>
        public void WaitingCompleted()
        {
            _anim.SetBool(_waiting, false);
        }
    }

}
