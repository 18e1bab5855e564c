using UnityEngine;

namespace GARRETRA.MiniGame.Crane.Classes
{
    /// <summary>
    /// An object that can be picked up by the player
    /// </summary>
    [System.Serializable]
    public class Pickable
    {
        //---------- Properties ----------//
        /// <summary>
        /// A property that controls Sprite _objectSprite
        /// </summary>
        public Sprite[] ObjectSprite
        {
            get
            {
                return _objectSprite;
            }
            set
            {
                _objectSprite = value;
            }
        }
        /// <summary>
        /// A property that controls GameObject _starParticle
        /// </summary>
        public GameObject StarParticle
        {
            get
            {
                return _starParticle;
            }
            set
            {
                _starParticle = value;
            }
        }
        /// <summary>
        /// A property that controls GameObject _onCaughtEffect
        /// </summary>
        public GameObject OnCaughtEffect
        {
            get
            {
                return _onCaughtEffect;
            }
            set
            {
                _onCaughtEffect = value;
            }
        }
        /// <summary>
        /// A property that controls GameObject _timerEffect
        /// </summary>
        public GameObject TimerEffect
        {
            get
            {
                return _timerEffect;
            }
            set
            {
                _timerEffect = value;
            }
        }
        /// <summary>
        /// A property that controls Int _score
        /// </summary>
        public int Score
        {
            get
            {
                return _score;
            }
            set
            {
                _score = value;
            }
        }
        /// <summary>
        /// A property that controls Bool _isAged
        /// </summary>
        public bool IsAged
        {
            get
            {
                return _isAged;
            }
            set
            {
                _isAged = value;
            }
        }
        /// <summary>
        /// A property that controls Bool _isMoving
        /// </summary>
        public bool IsMoving
        {
            get
            {
                return _isMoving;
            }
            set
            {
                _isMoving = value;
            }
        }
        /// <summary>
        /// A property that controls Bool _isAnimated
        /// </summary>
        public bool IsAnimated
        {
            get
            {
                return _isAnimated;
            }
            set
            {
                _isAnimated = value;
            }
        }
        /// <summary>
        /// A property that controls Bool _isTimerModifier
        /// </summary>
        public bool IsTimerModifier
        {
            get
            {
                return _isTimerModifier;
            }
            set
            {
                _isTimerModifier = value;
            }
        }
        /// <summary>
        /// A property that controls Float _maxSecondsInField
        /// </summary>
        public float Age
        {
            get
            {
                return _maxSecondsInField;
            }
            set
            {
                _maxSecondsInField = value;
            }
        }
        /// <summary>
        /// A property that controls Float _fadeDuration
        /// </summary>
        public float FadeDuration
        {
            get
            {
                return _fadeDuration;
            }
            set
            {
                _fadeDuration = value;
            }
        }
        /// <summary>
        /// A property that controls Float _movementSpeed
        /// </summary>
        public float MovementSpeed
        {
            get
            {
                return _movementSpeed;
            }
            set
            {
                _movementSpeed = value;
            }
        }
        /// <summary>
        /// A property that controls Float _timeChanged
        /// </summary>
        public float TimeModifier
        {
            get
            {
                return _timeChanged;
            }
            set
            {
                _timeChanged = value;
            }
        }
        /// <summary>
        /// A property that controls RuntimeAnimatorController _animationController
        /// </summary>
        public RuntimeAnimatorController AnimationController
        {
            get
            {
                return _animationController;
            }
            set
            {
                _animationController = value;
            }
        }

        //---------- Fields ----------//
        /// <summary>
        /// Sprites to sprite type
        /// </summary>
        [SerializeField]
        private Sprite[] _objectSprite;
        /// <summary>
        /// An integer indicating the score the player gets when catching the object
        /// </summary>
        [SerializeField]
        private int _score;
        /// <summary>
        /// A boolean indicating if this object is an aged or age variant item
        /// </summary>
        [SerializeField]
        private bool _isAged;

        /// <summary>
        /// A float indicating the number of seconds item exists in the field
        /// </summary>
        [SerializeField]
        private float _maxSecondsInField;

        /// <summary>
        /// A float indicating item's despawn fadeout duration in inverse
        /// </summary>
        [SerializeField]
        private float _fadeDuration;

        /// <summary>
        /// The star particle effect of this item that's being spawned
        /// </summary>
        [SerializeField]
        private GameObject _starParticle;

        /// <summary>
        /// A boolean indicating if item can move within the game
        /// </summary>
        [Header("Movements")]
        [SerializeField]
        private bool _isMoving;

        /// <summary>
        /// A float indicating speed of item if item is moving
        /// </summary>
        [SerializeField]
        private float _movementSpeed = 1.0f;

        /// <summary>
        /// A boolean indicating if item is animated
        /// </summary>
        [SerializeField]
        [Header("Animations")]
        private bool _isAnimated;

        /// <summary>
        /// A reference to GameObject for the effect played when item is caught by player
        /// </summary>
        [SerializeField]
        private GameObject _onCaughtEffect;

        /// <summary>
        /// A reference to RuntimeAnimatorController of particular items
        /// </summary>
        [SerializeField]
        private RuntimeAnimatorController _animationController;

        /// <summary>
        /// A boolean indicating if item is able to modify timer
        /// </summary>
        [SerializeField]
        [Header("Timer Modifier")]
        private bool _isTimerModifier;

        /// <summary>
        /// A float indicating the amount of time added/removed from timer on catching this item
        /// </summary>
        [SerializeField]
        private float _timeChanged;

        /// <summary>
        /// A GameObject that will be created when timer is modified on catching this item
        /// </summary>
        [SerializeField]
        private GameObject _timerEffect;
    }
}
