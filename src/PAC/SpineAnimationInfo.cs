/*
 * Serializable settings for playing one Spine animation: its name, whether it loops, whether sound
 * plays, and a time scale. These match the parameters that SpineCharacterController.SetAnimation
 * takes.
 */
namespace GARRETRA.PAC
{
    using Spine.Unity;
    using UnityEngine;

    [System.Serializable]
    public class SpineAnimationInfo
    {
        [SerializeField]
        private string _animationName;

        [SerializeField]
        private bool _loop;

        [SerializeField]
        private bool _playSFX;

        /// <summary>
        /// Defaults to 1, which means normal playback speed when the value is passed on as a time
        /// scale.
        /// </summary>
        [SerializeField]
        private float _timeScale = 1f;

        #region Properties

        /// <summary>
        /// Is SFX play or not?.
        /// </summary>
        public bool PlaySFX
        {
            get
            {
                return _playSFX;
            }
            set
            {
                _playSFX = value;
            }
        }
        
        public float TimeScale
        {
            get
            {
                return _timeScale;
            }
            set
            {
                _timeScale = value;
            }
        }

        /// <summary>
        /// Animation name.
        /// </summary>
        public string AnimationName
        {
            get
            {
                return _animationName;
            }
            set
            {
                _animationName = value;
            }
        }

        /// <summary>
        /// Is Loop animation.
        /// </summary>
        public bool Loop
        {
            get
            {
                return _loop;
            }
            set
            {
                _loop = value;
            }
        }
        #endregion
    }
}
