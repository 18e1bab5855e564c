/*
 * Gives a fixed score per find and sets star thresholds from the item count: one star after a
 * single find, two at half, and three only when all are found.
 */
using UnityEngine;

namespace GARRETRA.MiniGame
{
    public class PetakUmpetScoringSystem : NormalScoringSystem
    {
        [SerializeField]
        private int _scorePerFound = 1000;

        public void SetScoring(int hoCount)
        {
            _scoreToStartConverter.OneStarThresholder = 1f / hoCount;
            _scoreToStartConverter.TwoStarThresholder = (hoCount / 2) / (float)hoCount;
            _scoreToStartConverter.ThreeStarThresholder = 1f;

            if (hoCount >= 10)
            {
                // From 10 items up, the per-find score is scaled so the total stays at or below
                // 9999. Example: 12 items give 833 each, 9996 in all.
                _scorePerFound = (int)(9999f / hoCount);
            }

            _maxScore = _scorePerFound * hoCount;
        }

        public void AddScore()
        {
            _score += _scorePerFound;
        }
    }
}
