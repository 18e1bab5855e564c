/*
 * Each correct move adds a fixed score plus a bonus that fades with the seconds passed, and
 * CalculateEndScore adds a final bonus that fades with total time. Both bonuses stop at zero.
 */
using UnityEngine;

namespace GARRETRA.MiniGame
{
    public class SwapPuzzleScoringSystem : NormalScoringSystem
    {
        [SerializeField]
        [Header("Swap Puzzle")]
        protected int _correctMoveScore = 500;

        [SerializeField]
        protected int _bonusScore = 1500;

        [SerializeField]
        protected float _reduceBonusMultiplier = 3f;

        [SerializeField]
        protected int _bonusCorrectMoveScore = 100;

        [SerializeField]
        protected float _reduceBonusCorrectMoveMultiplier = 2f;

        public void CorrectMove(float secondPassed)
        {
            // Example: 20 s passed gives 100 - 40 = 60, so the move adds 560.
            int reduceBonusScore = Mathf.Clamp(_bonusCorrectMoveScore - (int)(secondPassed * _reduceBonusCorrectMoveMultiplier), 0, int.MaxValue);
            int scoreAdded = _correctMoveScore + reduceBonusScore;
            AddScore(scoreAdded);
        }

        public void CalculateEndScore(float totalSecondSpent)
        {
            // Example: 300 s gives 1500 - 900 = 600, and after 500 s the bonus is 0.
            int totalScore = Mathf.Clamp(_bonusScore - (int)(totalSecondSpent * _reduceBonusMultiplier), 0, int.MaxValue);
            AddScore(totalScore);
        }
    }
}
