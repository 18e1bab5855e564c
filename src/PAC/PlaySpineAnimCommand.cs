/*
 * Fungus command that plays a named Spine animation on a SpineCharacterController in one of three
 * modes, checked in order. Endless comes first, then a fixed duration when looping or when a
 * custom duration is set, then the animation's default length. Endless mode always continues at
 * once. The other two modes either pass OnAnimationDone so the block waits, or pass null and
 * continue straight away. A missing controller just continues.
 */
using Fungus;
using Spine;
using Spine.Unity;
using UnityEngine;
using com.kleberswf.lib.core;
using UnityEngine.Events;

namespace GARRETRA.PAC
{
    [CommandInfo("PointAndClick",
                 "PlaySpineAnim",
                 "Play Spine Character animation")]
    public class PlaySpineAnimCommand : Command
    {
        public SpineCharacterController _characterController;
        /// <summary>
        /// Spine's SpineAnimation attribute gives an inspector picker listing the animations of the
        /// skeleton on _characterController.
        /// </summary>
        [SpineAnimation("_characterController")]
        public string _animationName = string.Empty;
        public float Duration;
        public float _timeScale = 1;
        public bool _endlessly;
        public bool _loop = false;
        public bool _customDuration;
        /// <summary>
        /// Seconds passed to PlayAnimationWithDuration, for both looping and custom-duration plays.
        /// </summary>
        public float _duration;
        public bool playSFX;
        public bool _waitUntilFinished = true;

        public PlaySpineAnimCommand()
        {
        }

        public override void OnEnter()
        {
            if (_characterController != null)
            {
                if (_endlessly)
                {
                    _characterController.PlayEndlesslyAnimation(_animationName, _timeScale, true, playSFX);
                    Continue();
                }
                else if(_loop || !_loop && _customDuration)
                {
                    if (_waitUntilFinished)
                    {
                        _characterController.PlayAnimationWithDuration(_animationName, _timeScale, _loop, _duration, playSFX, OnAnimationDone);
                    }
                    else
                    {
                        _characterController.PlayAnimationWithDuration(_animationName, _timeScale, _loop, _duration, playSFX, null);
                        Continue();
                    }
                }
                else
                {
                    if (_waitUntilFinished)
                    {
                        _characterController.PlayAnimationDefaultDuration(_animationName, _timeScale, _loop, playSFX, OnAnimationDone);
                    }
                    else
                    {
                        _characterController.PlayAnimationDefaultDuration(_animationName, _timeScale, _loop, playSFX, null);
                        Continue();
                    }
                }
            }
            else
            {
                Continue();
            }
        }

        private void OnDestroy()
        {
            _characterController = null;
        }

        /// <summary>
        /// Passed only in the waiting branches, so the block advances when the controller reports
        /// the animation done.
        /// </summary>
        void OnAnimationDone()
        {
            Continue();
        }

        public override string GetSummary()
        {
            if(_characterController == null)
            {
                return "Character null";
            }
            else
            {
                if (_endlessly)
                {
                    return string.Format("{0} : {1} endlessly", _characterController.gameObject.name, _animationName);
                }

                else
                {
                    return string.Format("{0} : {1}, loop : {2}, {3}s, wait : {4}", _characterController.gameObject.name, _animationName, _loop, _duration, _waitUntilFinished);
                }
            }
        }

        public override Color GetButtonColor()
        {
            return new Color32(248, 165, 16, 255);
        }
    }
}
