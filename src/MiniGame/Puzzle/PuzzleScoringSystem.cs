/*
 * Scores a puzzle round. Placements add points during play; when the result is requested, the
 * remaining time multiplied by the bonus is added, and stars are rated against MaxScore, which the
 * game manager sets.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.Puzzle
{
    public class PuzzleScoringSystem : BaseScoringSystem
    {
        [SerializeField]
        private Timer _puzzleTimer;

        private float _maxScore;
        [SerializeField]
        private float _timeBonus = 10f;
        

        public float MaxScore
        {
            get { return _maxScore; }
            set { _maxScore = value; }
        }

        public float TimeBonus { get { return _timeBonus; } }

        public override int GetResultScore()
        {
            // Each call adds the bonus to _score again. For example, 8000 points with 12.5 seconds
            // left at 10 per second gives 8125.
            _score += _puzzleTimer.GetCurrentTimer() * _timeBonus;
            return Mathf.FloorToInt(_score);
        }

        public override int GetStar()
        {
            // Both values are truncated to int before the star calculation.
            return _scoreToStartConverter.CalculateStarUseMaxValue((int) _maxScore, (int) _score);
        }

        public override void ResetScore()
        {
            _score = 0f;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _puzzleTimer = null;
        }
    }
}
