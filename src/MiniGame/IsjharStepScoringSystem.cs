/*
 * Counts down instead of up: the score starts at the maximum, and each wrong step subtracts a
 * fixed penalty without going below zero. Stars come from the remaining share of the maximum. Init
 * or ResetScore must run first, since both set the score to the maximum.
 */
using UnityEngine;

namespace GARRETRA.MiniGame
{
    [System.Serializable]
    public class IsjharStepScoringSystem : BaseScoringSystem
    {
        [Header("Super Scoring System")]
        [SerializeField]
        private int _maxScore = 100;

        [SerializeField]
        private int _pinaltyWrongStepScore = 10;

        public int MaxScore
        {
            get
            {
                return _maxScore;
            }

            set
            {
                _maxScore = value;
            }
        }

        public void Init()
        {
            _score = _maxScore;
        }

        /// <summary>
        /// Example: with a maximum of 100 and a penalty of 10, four wrong steps leave 60.
        /// </summary>
        public void Pinalty()
        {
            _score -= _pinaltyWrongStepScore;
            _score = _score < 0 ? 0 : _score;
        }

        public override int GetResultScore()
        {
            return (int)_score;
        }
        
        public override int GetStar()
        {
            return _scoreToStartConverter.CalculateStarUseMaxValue(_maxScore, (int)_score);
        }

        public override void ResetScore()
        {
            _score = _maxScore;
        }
    }
}
