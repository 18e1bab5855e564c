/*
 * Holds the settings for one dialog line as a serializable data object: one speaker or a
 * multi-character speaker controller, an optional target or targets, the text, an icon, audio, a
 * Spine animation, and grid, position and flip options. Every field is private but marked
 * SerializeField, so Unity's serializer and inspector store and edit it. Each property is a plain
 * get/set with no checks or side effects, so code that reads the instance must interpret the flag
 * pairs itself.
 */
using UnityEngine;
using System;

namespace GARRETRA.PAC
{
    /// <summary>
    /// Serializable lets Unity store instances inline inside whatever component or asset holds a
    /// DialogInfo field, instead of as separate objects.
    /// </summary>
    [System.Serializable]
    public class DialogInfo
    {
        /// <summary>
        /// True for a new instance through the field initializer; Unity overwrites it with the
        /// saved value when the owning object is loaded.
        /// </summary>
        [SerializeField]
        private bool _defaultDialog = true;
        [SerializeField]
        private UIGridDialog.Grid _grid;
        [SerializeField]
        private UIGridDialog.CurugPos _curugPos;
        [SerializeField]
        private bool _flip;
        [SerializeField]
        private bool _flipCurug;
        /// <summary>
        /// Nothing in this class ties this flag to _speakers or _speaker: both references are
        /// stored whatever its value, so the reader chooses which one to use.
        /// </summary>
        [SerializeField]
        private bool _isMultiSpeaker = false;
        [SerializeField]
        private MultiSpineCharacterController _speakers;
        [SerializeField]
        private SpineCharacterController _speaker;
        /// <summary>
        /// Likewise, _animation is kept whether or not this flag is set.
        /// </summary>
        [SerializeField]
        private bool _customAnimation = false;
        [SerializeField]
        private SpineAnimationInfo _animation;
        /// <summary>
        /// TextArea shows the text as a box 5 to 10 lines tall in the inspector; a new instance
        /// starts with an empty string rather than null.
        /// </summary>
        [TextArea(5, 10), Multiline]  
        [SerializeField]
        private string _text = string.Empty;
        [SerializeField]
        private string _icon;
        [SerializeField]
        private AudioDetail _audio;
        /// <summary>
        /// Like the speaker pair, _target and _targets are both stored regardless of this flag and
        /// of _isMultiTarget.
        /// </summary>
        [SerializeField]
        private bool _dialogWithOther;
        [SerializeField]
        private SpineCharacterController _target;
        [SerializeField]
        private bool _isMultiTarget;
        [SerializeField]
        private MultiSpineCharacterController _targets;

        public DialogInfo()
        {
        }

        #region Property

        /// <summary>
        /// Every property below writes only its own field, so setting Speakers, for example, leaves
        /// IsMultiSpeaker unchanged.
        /// </summary>
        public bool DefaultDialog
        {
            get
            {
                return _defaultDialog;
            }
            set
            {
                _defaultDialog = value;
            }
        }

        public UIGridDialog.Grid Grid
        {
            get
            {
                return _grid;
            }

            set
            {
                _grid = value;
            }
        }

        public bool Flip
        {
            get
            {
                return _flip;
            }

            set
            {
                _flip = value;
            }
        }

        public bool FlipCurug
        {
            get
            {
                return _flipCurug;
            }

            set
            {
                _flipCurug = value;
            }
        }

        public UIGridDialog.CurugPos CurugPos
        {
            get
            {
                return _curugPos;
            }

            set
            {
                _curugPos = value;
            }
        }

        public string Icon
        {
            get
            {
                return _icon;
            }

            set
            {
                _icon = value;
            }
        }

        public MultiSpineCharacterController Targets
        {
            get
            {
                return _targets;
            }

            set
            {
                _targets = value;
            }
        }

        public bool IsMultiTarget
        {
            get
            {
                return _isMultiTarget;
            }

            set
            {
                _isMultiTarget = value;
            }
        }

        public bool IsMultiSpeaker
        {
            get
            {
                return _isMultiSpeaker;
            }

            set
            {
                _isMultiSpeaker = value;
            }
        }

        public MultiSpineCharacterController Speakers
        {
            get
            {
                return _speakers;
            }

            set
            {
                _speakers = value;
            }
        }

        public SpineCharacterController Speaker
        {
            get
            {
                return _speaker;
            }

            set
            {
                _speaker = value;
            }
        }

        public bool CustomAnimation
        {
            get
            {
                return _customAnimation;
            }

            set
            {
                _customAnimation = value;
            }
        }

        public SpineCharacterController Target
        {
            get
            {
                return _target;
            }

            set
            {
                _target = value;
            }
        }

        public string Text
        {
            get
            {
                return _text;
            }

            set
            {
                _text = value;
            }
        }

        public AudioDetail Audio
        {
            get
            {
                return _audio;
            }

            set
            {
                _audio = value;
            }
        }

        public bool DialogWithOther
        {
            get
            {
                return _dialogWithOther;
            }

            set
            {
                _dialogWithOther = value;
            }
        }

        public SpineAnimationInfo Animation
        {
            get
            {
                return _animation;
            }

            set
            {
                _animation = value;
            }
        }
        #endregion
    }
}
