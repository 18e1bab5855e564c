/*
 * Adds a score per hammer type from a lookup table, adds a food score, and subtracts a penalty for
 * swatting food. SetMaxScore sets the star maximum from how many of each type appear.
 */
using UnityEngine;

namespace GARRETRA.MiniGame
{
    public class WhackAHammerScoringSystem : NormalScoringSystem
    {
        [SerializeField]
        protected int[] hammerScore;

        [SerializeField]
        protected int foodSwatPenalty;

        [SerializeField]
        protected int foodScore;

        public int ScorePenalty
        {
            get
            {
                return foodSwatPenalty;
            }
        }

        public int FoodScore
        {
            get
            {
                return foodScore;
            }
        }

        /// <summary>
        /// Takes a type index, not points, and hides the base AddScore(int) for calls through this
        /// type. This method and ReduceScore bypass the base floor at zero, so the score can go
        /// negative.
        /// </summary>
        public void AddScore(int hammerType)
        {
            _score += hammerScore[hammerType];
        }

        public void AddScore()
        {
            _score += foodScore;
        }

        public void ReduceScore()
        {
            _score -= foodSwatPenalty;
        }

        public void SetMaxScore(int[] hammerCounts)
        {
            int totalScorePerRound = 0;

            for (int i = 0; i < hammerScore.Length; i++)
            {
                // hammerCounts is read in the same order as hammerScore and must be at least as
                // long. Example: scores [10, 20] with counts [5, 3] give a maximum of 110.
                totalScorePerRound += hammerScore[i] * hammerCounts[i];
            }

            _maxScore = totalScorePerRound;
        }

        public int GetHammerScore(int type)
        {
            return hammerScore[type];
        }
    }
}
