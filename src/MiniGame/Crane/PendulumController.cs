using UnityEngine;
using UnityEngine.Events;

namespace GARRETRA.MiniGame.Crane
{
    public class PendulumController : MonoBehaviour
    {
        //---------- Properties ----------//
        /// <summary>
        /// A property that controls Float _rotationSpeed
        /// </summary>
        public float RotationSpeed
        {
            get
            {
                return _rotationSpeed;
            }
            set
            {
                _rotationSpeed = value;
            }
        }
        /// <summary>
        /// A property that controls PendulumController _instance
        /// </summary>
        public static PendulumController Instance
        {
            get
            {
                return _instance;
            }
        }

        //---------- Fields ----------//
        /// <summary>
        /// A float indicating the rotation speed
        /// </summary>
        [SerializeField]
        private float _rotationSpeed = 1.0f;
        /// <summary>
        /// A float indicating the speed up's modifier
        /// </summary>
        [SerializeField]
        private float _speedUpModifier = 3.0f;
        /// <summary>
        /// A float indicating the claw speed's modifier
        /// </summary>
        [SerializeField]
        private float _clawSpeedUpModifier = 1.5f;
        /// <summary>
        /// A float indicating the speed up's duration
        /// </summary>
        [SerializeField]
        private float _modifierDuration = 10.0f;
        /// <summary>
        /// A float indicating the pendulum's swing degree
        /// </summary>
        [SerializeField]
        private float _swingDegree = 160.0f;
        /// <summary>
        /// A reference to crane game instance
        /// </summary>
        private static PendulumController _instance;
        /// <summary>
        /// A reference to crane claw
        /// </summary>
        private ClawController _player;
        /// <summary>
        /// Whether the crane is active
        /// </summary>
        private bool _isCraneActive;
        /// <summary>
        /// Whether penalty is active or not
        /// </summary>
        private bool _isPenaltyActive;
        /// <summary>
        /// Whether buff is active or not
        /// </summary>
        private bool _isBuffActive;
        /// <summary>
        /// Whether speed buff is active or not
        /// </summary>
        private bool _isSpedUp;
        /// <summary>
        /// Whether claw buff is active or not
        /// </summary>
        private bool _isClawSpedUp;
        /// <summary>
        /// A quaternion indicating the starting point of pendulum
        /// </summary>
        private Quaternion _startPosition;
        /// <summary>
        /// A quaternion indicating the ending point of pendulum
        /// </summary>
        private Quaternion _endPosition;
        /// <summary>
        /// A float indicating for the duration of penalty
        /// </summary>
        private float _penaltyDuration;
        /// <summary>
        /// A float indicating the initial speed of rotation
        /// </summary>
        private float _initialSpeed;
        /// <summary>
        /// A float indicating the total time
        /// </summary>
        private float _totalTime;
        /// <summary>
        /// A float to store the phase shift value
        /// </summary>
        private float _phaseShift;
        /// <summary>
        /// A float to store lerp value
        /// </summary>
        private float _lerpValue;
        /// <summary>
        /// A float indicating for the duration of buff
        /// </summary>
        private float _buffDuration;

        //---------- Methods ----------//
        /// <summary>
        /// A method called when this instance is loaded
        /// </summary>
        private void Awake()
        {
            _instance = this;
        }

        /// <summary>
        /// A method called before the first frame
        /// </summary>
        private void Start()
        {
            _initialSpeed = _rotationSpeed;
            // Rotate +half and then -full from the placed rotation to get the two ends. With 160
            // degrees this gives +80 and -80, and the pendulum starts at the +80 end.
            transform.Rotate(new Vector3(0.0f, 0.0f, _swingDegree / 2.0f));
            _startPosition = transform.rotation;
            transform.Rotate(new Vector3(0.0f, 0.0f, -_swingDegree));
            _endPosition = transform.rotation;
            transform.rotation = _startPosition;
            _penaltyDuration = 0.0f;
            _buffDuration = 0.0f;

            if (_player == null)
            {
                _player = GetComponentInChildren<ClawController>();
            }
        }

        /// <summary>
        /// A method called every frame
        /// </summary>
        private void Update()
        {
            // The swing runs only while _isCraneActive is false; the claw leaving the trigger
            // freezes the pendulum.
            if (!_isCraneActive)
            {
                _totalTime += Time.deltaTime;
                // sin + 1 gives a range of 0 to 2; halving it below gives the 0..1 lerp between
                // the two ends.
                _lerpValue = Mathf.Sin(_totalTime * _rotationSpeed + _phaseShift) + 1;
                transform.rotation = Quaternion.Lerp(_startPosition, _endPosition, _lerpValue / 2);
            }

            if (_isPenaltyActive)
            {
                // The speed-up happens only once per penalty; a second PendulumUp while one is
                // active does not stack and does not restart the duration.
                if (!_isSpedUp)
                {
                    // The speed is changed through the phase shift, so the swing angle stays the
                    // same and does not jump.
                    ChangeRotationSpeed(_initialSpeed, _initialSpeed * _speedUpModifier);
                    _isSpedUp = true;
                }
                _penaltyDuration += Time.deltaTime;
                if (_penaltyDuration >= _modifierDuration)
                {
                    _penaltyDuration = 0.0f;
                    _isPenaltyActive = false;
                    _isSpedUp = false;
                    ChangeRotationSpeed(_initialSpeed * _speedUpModifier, _initialSpeed);
                }
            }

            if (_isBuffActive)
            {
                // A buff that is already active is not applied again or extended.
                if (!_isClawSpedUp)
                {
                    _player.IncreaseLaunchSpeed(_clawSpeedUpModifier);
                    _isClawSpedUp = true;
                }
                _buffDuration += Time.deltaTime;
                if (_buffDuration >= _modifierDuration)
                {
                    _buffDuration = 0.0f;
                    _isBuffActive = false;
                    _isClawSpedUp = false;
                    _player.ResetLaunchSpeed();
                }
            }
        }

        private void OnDestroy()
        {
            _player = null;
            _instance = null;
        }

        /// <summary>
        /// A method called when this object exit collision with another object
        /// </summary>
        /// <param name="other"></param>
        private void OnTriggerExit2D(Collider2D other)
        {
            // The claw leaving the trigger holds the pendulum still; the claw coming back in lets
            // it swing again.
            if (other.gameObject.CompareTag("Claw"))
            {
                _isCraneActive = true;
            }
        }

        /// <summary>
        /// A method called when this object enter collision with another object
        /// </summary>
        /// <param name="other"></param>
        private void OnTriggerEnter2D(Collider2D other)
        {
            // freeze pendulum
            if (other.gameObject.CompareTag("Claw"))
            {
                _isCraneActive = false;
            }

            // if power up, add penalty/buff
            if (other.gameObject.CompareTag("Power Up"))
            {
                // Every object tagged "Power Up" must have a PickupController, or the check that
                // follows will throw.
                PickupController pickupController = other.gameObject.GetComponent<PickupController>();
                
                if (pickupController.PowerUpType == Classes.PowerupType.PendulumUp)
                {
                    _isPenaltyActive = true;
                }

                else if (pickupController.PowerUpType == Classes.PowerupType.ClawUp)
                {
                    _isBuffActive = true;
                }

                // The power-up is destroyed even if its type is neither PendulumUp nor ClawUp.
                Destroy(other.gameObject);
            }
        }

        private void ChangeRotationSpeed(float fromRotationSpeed, float toRotationSpeed)
        {
            // The phase of the old speed is taken at the same moment as the new one. This keeps
            // sin(t*new + shift) equal to sin(t*old + oldShift) right now.
            float fromSinPart = (_totalTime * fromRotationSpeed + _phaseShift) % (Mathf.PI * 2);
            // The old shift is left out here on purpose, because the new shift replaces it
            // completely.
            float toSinPart = (_totalTime * toRotationSpeed) % (Mathf.PI * 2);
            _phaseShift = fromSinPart - toSinPart;
            _rotationSpeed = toRotationSpeed;
        }
    }
}
