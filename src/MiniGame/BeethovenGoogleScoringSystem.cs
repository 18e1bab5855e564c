/*
 * Scores a puzzle in two parts out of a 10000 maximum. Each correct step adds a fixed amount,
 * sized so that all steps together reach the three-star share, and CalculateEndScore adds a time
 * bonus for the rest that shrinks with the seconds spent. InitMaxScore replaces the serialized
 * values, so it must run first.
 */
using UnityEngine;

namespace GARRETRA.MiniGame
{
    public class BeethovenGoogleScoringSystem : NormalScoringSystem
    {
        [SerializeField]
        [Header("Total Duration Based Scoring System")]
        protected int _correctMoveScore = 500;

        [SerializeField]
        protected int _bonusScore = 1500;

        [SerializeField]
        protected float _reduceBonusMultiplier = 2.5f;

        private int _maxSecondSpent = 300;
        private int _finalBonusScore = 0;

        public int BonusScore { get { return _finalBonusScore; } }

        public void InitMaxScore(int totalProblem)
        {
            _maxScore = 10000;
            // Example: a three-star threshold of 0.7 with 10 problems gives a 3000 bonus, falling
            // by 10 per second over 300 s, and 700 per correct step.
            _bonusScore = (int)(_maxScore - (_maxScore * _scoreToStartConverter.ThreeStarThresholder));
            _reduceBonusMultiplier = (float)_bonusScore / (float)_maxSecondSpent;
            _correctMoveScore = (int)((float)_maxScore * _scoreToStartConverter.ThreeStarThresholder / (float)totalProblem);
        }

        public void StepCorrect()
        {
            AddScore(_correctMoveScore);
        }

        public void CalculateEndScore(float totalSecondSpent)
        {
            int maxReducedScore = -1 * (int)(_scoreToStartConverter.ThreeStarThresholder * _maxScore);
            // The bonus can go as low as minus the three-star share, and AddScore still floors the
            // total at zero.
            _finalBonusScore = Mathf.Clamp(_bonusScore - (int)(totalSecondSpent * _reduceBonusMultiplier), maxReducedScore, int.MaxValue);
            AddScore(_finalBonusScore);
        }
    }
}
