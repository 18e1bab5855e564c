using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace GARRETRA.MiniGame.Crane
{
    /// <summary>
    /// A timer for Crane game
    /// </summary>
    public class CraneGameTimer : MonoBehaviour
    {
        //---------- Properties ----------//
        /// <summary>
        /// A property that controls Bool _isActive
        /// </summary>
        public bool IsActive
        {
            get
            {
                return _isActive;
            }
            set
            {
                _isActive = value;
            }
        }

        //---------- Fields ----------//
        /// <summary>
        /// Whether the timer counts down or not
        /// </summary>
        [Header("Count Down Timer Properties")]
        [SerializeField]
        private bool _isCountDown = true;
        /// <summary>
        /// The minimum timer for count down
        /// </summary>
        [SerializeField]
        private float _minimumTimer = 10.0f;
        /// <summary>
        /// The duration set on Count Down Timer
        /// </summary>
        private float _duration;
        /// <summary>
        /// Whether this timer is active or not
        /// </summary>
        private bool _isActive;
        /// <summary>
        /// The current timer counter
        /// </summary>
        private float _counter;
        /// <summary>
        /// A reference to timer's coroutine
        /// </summary>
        private Coroutine _timerCoroutine;
        /// <summary>
        /// An action that are invoked on down timer complete
        /// </summary>
        public UnityAction OnCountDownComplete;

        //---------- Methods ----------//
        /// <summary>
        /// A method to execute count up timer
        /// </summary>
        /// <returns></returns>
        private IEnumerator CountUp()
        {
            // Every start of the count-up restarts the counter from zero; ResumeTimer puts the
            // elapsed time back afterwards.
            _counter = 0.0f;

            while (_isActive)
            {
                // Yielding before adding means the first frame adds nothing and the loop checks
                // _isActive once per frame.
                yield return null;
                _counter += Time.deltaTime;
            }
        }

        /// <summary>
        /// A method to execute count down
        /// </summary>
        /// <returns></returns>
        private IEnumerator CountDown()
        {
            // A count-down always starts from _duration, so SetDuration must be called before
            // StartTimer or the round begins at zero and ends after one frame.
            _counter = _duration;

            while (_isActive && _counter > 0)
            {
                yield return null;
                _counter -= Time.deltaTime;
                // Clamping at zero keeps a large frame delta from showing a negative time.
                _counter = (_counter < 0) ? 0 : _counter;
            }

            // Stopping here ends the loop whether the count-down reached zero or was stopped from
            // outside.
            StopTimer();

            // The complete event fires only when the counter actually reached zero, not when
            // StopTimer ended the loop early.
            if (OnCountDownComplete != null && _counter <= 0)
            {
                OnCountDownComplete();
            }
        }

        /// <summary>
        /// A method to start timer.
        /// </summary>
        public void StartTimer()
        {
            // Stopping the old coroutine first keeps two loops from changing the counter in the
            // same frame.
            if (_timerCoroutine != null)
                StopCoroutine(_timerCoroutine);

            _isActive = true;
            // The coroutine reference is kept even after the coroutine ends, so ResumeTimer can
            // tell a started timer from one that was never started.
            _timerCoroutine = StartCoroutine((!_isCountDown) ? CountUp() : CountDown());
        }

        /// <summary>
        /// A method to resume timer
        /// </summary>
        public void ResumeTimer()
        {
            // Resume starts a new loop and keeps the current counter if a timer was already
            // started; a finished count-down is not restarted.
            _isActive = true;
            bool started = _timerCoroutine != null;
            float counter = _counter;
            if (started && _isCountDown && counter <= 0)
                return;
            if (started)
                StopCoroutine(_timerCoroutine);
            _timerCoroutine = StartCoroutine((!_isCountDown) ? CountUp() : CountDown());
            if (started)
                _counter = counter;
        }

        /// <summary>
        /// A method to reset timer.
        /// </summary>
        public void ResetTimer()
        {
            // Only the counter is cleared; a running count-down that reads zero stops on its next
            // frame.
            _counter = 0;
        }

        /// <summary>
        /// A method to stop timer.
        /// </summary>
        public void StopTimer()
        {
            _isActive = false;
        }

        /// <summary>
        /// A method to get timer's counter
        /// </summary>
        /// <returns></returns>
        public float GetCurrentTimer()
        {
            return _counter;
        }

        /// <summary>
        /// A method to set timer's duration
        /// </summary>
        /// <param name="duration"></param>
        public void SetDuration(float duration)
        {
            _duration = duration;
        }

        /// <summary>
        /// A method to increase timer
        /// </summary>
        /// <param name="seconds"></param>
        public void IncreaseTimer(float seconds)
        {
            // There is no upper limit, so a count-down can rise above its starting duration.
            _counter += seconds;
        }
        
        /// <summary>
        /// A method to decrease timer
        /// </summary>
        /// <param name="seconds"></param>
        public void DecreaseTimer(float seconds)
        {
            float temp = _counter - seconds;
            
            // A decrease is applied only if it leaves more than zero seconds.
            if (temp > 0)
            {
                _counter -= seconds;
                return;
            }

            // A decrease that would reach zero or below leaves one second instead, so a penalty
            // cannot end the round by itself. For example, 3 seconds minus 5 gives 1, not 0.
            _counter = 1.0f;
        }
    }
}
