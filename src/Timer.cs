/*
 * Counts up or down each frame in seconds, using scaled or unscaled delta time, while active.
 * Counting down stops at zero, deactivates the timer and then raises OnCountDownComplete; counting
 * up runs without limit. ResetTimer and StartTimer set the counter from the current direction
 * flag, so set the direction before resetting. Minute and Second derive display values from the
 * same counter.
 */
using UnityEngine;
using UnityEngine.Events;

namespace GARRETRA
{
    public class Timer : MonoBehaviour
    {
        public enum UpdateMode
        {
            ScaledTime,
            UnscaledTime
        }

        [SerializeField] private bool _isActive;
        [SerializeField] private bool _isCountDown;
        /// <summary>
        /// Starting value for countdowns; ResetTimer and StartCountDown(float) copy it into the
        /// counter.
        /// </summary>
        [SerializeField] private float _duration = 100;
        [SerializeField] private UpdateMode _updateMode;

        [SerializeField, Header("Debug")] private float _counter;

        public UnityAction OnCountDownComplete;

        // Getter
        public bool IsActive
        {
            get => _isActive;
        }

        public float Counter
        {
            get => _counter;
        }

        public bool IsCountDown
        {
            get => _isCountDown;
            set => _isCountDown = value;
        }

        /// <summary>
        /// Total minutes as a fraction, not floored: 90 s gives 1.5.
        /// </summary>
        public float Minute
        {
            get => _counter / 60;
        }

        /// <summary>
        /// Get Second between 0..59
        /// </summary>
        public float Second
        {
            // Remainder after whole minutes, fractional for partial seconds: 90.5 s gives 30.5.
            get => _counter % 60;
        }

        private void Update()
        {
            if (_isActive)
            {
                if (_isCountDown)
                {
                    if (_updateMode == UpdateMode.ScaledTime)
                    {
                        _counter -= Time.deltaTime;
                    }
                    else
                    {
                        _counter -= Time.unscaledDeltaTime;
                    }

                    // Clamped so an overshooting frame leaves exactly 0. _isActive is cleared
                    // before the callback, so a handler can restart the timer without it being
                    // switched off afterwards.
                    _counter = Mathf.Max(0, _counter);
                    if (_counter <= 0)
                    {
                        _isActive = false;
                        if (OnCountDownComplete != null)
                        {
                            OnCountDownComplete();
                        }
                    }
                }
                else
                {
                    if (_updateMode == UpdateMode.ScaledTime)
                    {
                        _counter += Time.deltaTime;
                    }
                    else
                    {
                        _counter += Time.unscaledDeltaTime;
                    }
                }
            }
        }

        [ContextMenu("Count Up")]
        public void StartCountUp()
        {
            // Keeps the current counter, so counting up continues from wherever it stopped,
            // including a countdown's remainder.
            _isActive = true;
            _isCountDown = false;
        }

        /// <summary>
        /// Start Timer that runs for seconds duration secs
        /// </summary>
        public void StartCountDown(float duration)
        {
            _isActive = true;
            _isCountDown = true;
            _duration = duration;
            _counter = _duration;
        }

        /// <summary>
        /// Resumes counting down from the current counter without resetting it. If the counter is
        /// already 0, the completion fires on the next Update.
        /// </summary>
        public void StartCountDown()
        {
            _isActive = true;
            _isCountDown = true;
        }

        [ContextMenu("Start")]
        public void StartTimer()
        {
            // Resets after activating, using the current direction: 0 when counting up, _duration
            // when counting down.
            _isActive = true;
            ResetTimer();
        }

        [ContextMenu("Resume")]
        public void ResumeTimer()
        {
            _isActive = true;
        }

        [ContextMenu("Reset")]
        public void ResetTimer()
        {
            if (_isCountDown)
            {
                _counter = _duration;   
            }
            else
            {
                _counter = 0;
            }
        }

        [ContextMenu("Stop")]
        public void StopTimer()
        {
            _isActive = false;
        }

        public float GetCurrentTimer()
        {
            return _counter;
        }

        public void SetDuration(float duration)
        {
            _duration = duration;
        }

        #region Testing
        [ContextMenu("Reset Count Down")]
        private void ResetCountDownTest()
        {
            StartCountDown(10);
        }

        [ContextMenu("Count Down")]
        private void CountDownTest()
        {
            StartCountDown();
        }
        #endregion
    }
}
