/*
 * Scores by the time left on the Timer on the same GameObject. The score scales so that the
 * three-star time maps to 10000, and stars compare the time left with that three-star time.
 */
using UnityEngine;

namespace GARRETRA.MiniGame
{
    public class TargetTimeScoringSystem : BaseScoringSystem
    {
        private Timer _timer;

        [SerializeField]
        private float _start3TimeRemaining = 2.25f;

        [SerializeField]
        private float _scoreMultiplier = 1000f;
        
        private void Awake()
        {
            _timer = GetComponent<Timer>();
        }

        public override int GetResultScore()
        {
            // Example: a three-star time of 2.25 s gives a multiplier of about 4444.4, so 2.25 s
            // left scores 10000 and 1 s left scores 4444.
            _scoreMultiplier = 10000f / _start3TimeRemaining;
            return (int)(_timer.GetCurrentTimer() * _scoreMultiplier);
        }

        public override int GetStar()
        {
            // The casts happen after multiplying by 100, so hundredths of a second are kept.
            // Example: 2.25 becomes 225.
            return _scoreToStartConverter.CalculateStarUseMaxValue((int)(_start3TimeRemaining * 100), (int)(_timer.GetCurrentTimer() * 100));
        }
        
        public override void ResetScore()
        {
            _score = 0;
        }
    }
}
