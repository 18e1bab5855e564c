using UnityEngine;

namespace GARRETRA.MiniGame.Crane
{
    /// <summary>
    /// A visual text that indicates a change in timer
    /// </summary>
    public class ModifierText : MonoBehaviour
    {
        //---------- Properties ----------//
        /// <summary>
        /// A property that controls Float _modifierValue
        /// </summary>
        public float ModifierValue
        {
            get
            {
                return _modifierValue;
            }
            set
            {
                _modifierValue = value;
            }
        }

        //---------- Fields ----------//
        /// <summary>
        /// The duration for the text to fade out
        /// </summary>
        [SerializeField]
        private float _fadeDuration = 1.0f;
        /// <summary>
        /// A reference to object's TextMesh attached
        /// </summary>
        private TextMesh _text;
        /// <summary>
        /// Whether the text indicates an increase in timer's time
        /// </summary>
        private bool _isIncreasingText;
        /// <summary>
        /// A float containing the value of the modifier
        /// </summary>
        private float _modifierValue;
        /// <summary>
        /// A float indicating time remaining in fade out
        /// </summary>
        private float _timeRemaining;
        /// <summary>
        /// A float indicating the total time
        /// </summary>
        private float _totalTime;

        //---------- Methods ----------//
        /// <summary>
        /// A method called before first frame update
        /// </summary>
        private void Start()
        {
            // _totalTime grows every frame and is added to the height, so the label rises faster
            // the longer it lives.
            _totalTime = 0.0f;
            _timeRemaining = _fadeDuration;
            _text = GetComponent<TextMesh>();
            
            // Zero counts as an increase and shows "+0s".
            if (_modifierValue >= 0)
            {
                _isIncreasingText = true;
                // The value is cut to an int, so 2.7 shows as "+2s" and -2.7 as "-2s".
                _text.text = "+" + ((int)_modifierValue).ToString() + "s";
            }
            else
            {
                _isIncreasingText = false;
                // A negative value already has its own minus sign, so no sign is added.
                _text.text = ((int)_modifierValue).ToString() + "s";
            }
        }
        
        /// <summary>
        /// A method called every frame
        /// </summary>
        private void Update()
        {
            // Scaled down by 0.01 because this value is added to the position every frame, and it
            // keeps growing.
            _totalTime += Time.deltaTime * 0.01f;
            _timeRemaining -= Time.deltaTime;
            // Opacity goes from 1 to 0 over _fadeDuration; a zero duration would divide by zero.
            float currentOpacity = _timeRemaining / _fadeDuration;

            transform.position = new Vector3(transform.position.x, transform.position.y + _totalTime, transform.position.z);
            if (_isIncreasingText)
            {
                // Increase labels show in green, decrease labels in red; only the alpha changes as
                // the label fades.
                _text.color = new Color(0.02745098f, 0.78039217f, 0.0f, currentOpacity);
            }
            else
            {
                _text.color = new Color(1.0f, 0.0f, 0.0f, currentOpacity);
            }

            // The object is destroyed once the fade time has passed, so each label lasts about
            // _fadeDuration seconds.
            if (_timeRemaining < 0)
            {
                Destroy(this.gameObject);
            }
        }

        private void OnDestroy()
        {
            _text = null;
        }
    }
}
