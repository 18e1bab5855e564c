/*
 * Drives several Spine character controllers as one. Talk either plays each controller's default
 * talk or a custom animation set for it, and SetAutoRenderer is passed on to all of them.
 */
using UnityEngine;

namespace GARRETRA.PAC
{
    public class MultiSpineCharacterController : MonoBehaviour
    {
        [SerializeField] private SpineCharacterAnimationInfo[] _spineCharacterAnimationInfos = default;
        
        private CharacterProfile _characterProfile;
        /// <summary>
        /// Fetches the CharacterProfile component on first access and caches it.
        /// </summary>
        public CharacterProfile CharacterProfile
        {
            get
            {
                if (_characterProfile == null)
                    _characterProfile = GetComponent<CharacterProfile>();

                return _characterProfile;
            }
        }

        public SpineCharacterAnimationInfo[] SpineCharacterAnimationInfos { get { return _spineCharacterAnimationInfos; } set { _spineCharacterAnimationInfos = value; } }

        #region Method

        private void OnDestroy()
        {
            _spineCharacterAnimationInfos = null;
            _characterProfile = null;
        }

        /// <summary>
        /// Does nothing when no infos are assigned. Otherwise each entry is handled in array order.
        /// </summary>
        public void Talk()
        {
            if (_spineCharacterAnimationInfos == null)
                return;

            for (int i = 0; i < _spineCharacterAnimationInfos.Length; i++)
            {
                SpineCharacterAnimationInfo info = _spineCharacterAnimationInfos[i];
                // Entries without a custom animation use the controller's own Talk. The others
                // play the configured name, time scale and loop flag, with the last argument
                // false.
                if (!info.CustomAnimation)
                {
                    info.CharacterController.Talk();
                }
                else
                {
                    info.CharacterController.SetAnimation(info.Animation.AnimationName, info.Animation.TimeScale, info.Animation.Loop, false);
                }
            }
        }

        /// <summary>
        /// Applies the same auto-renderer flag to every listed controller.
        /// </summary>
        public void SetAutoRenderer(bool autoRenderer)
        {
            for (int i = 0; i < _spineCharacterAnimationInfos.Length; i++)
            {
                _spineCharacterAnimationInfos[i].CharacterController.SetAutoRenderer(autoRenderer);
            }
        }

        #endregion
    }

    /// <summary>
    /// Pairs one character controller with an optional custom animation used by Talk.
    /// </summary>
    [System.Serializable]
    public class SpineCharacterAnimationInfo
    {
        [SerializeField] private SpineCharacterController _characterController = default;
        [SerializeField] private bool _customAnimation = default;
        [SerializeField] private SpineAnimationInfo _animation = default;

        #region Properties

        public SpineCharacterController CharacterController { get { return _characterController; } set { _characterController = value; } }
        public bool CustomAnimation { get { return _customAnimation; } set { _customAnimation = value; } }
        public SpineAnimationInfo Animation { get { return _animation; } set { _animation = value; } }

        #endregion
    }
}
