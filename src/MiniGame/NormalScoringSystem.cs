/*
 * Plain scoring: points build up through the base AddScore, and stars come from the score's share
 * of _maxScore. Several scoring systems extend it and set _maxScore themselves.
 */
using UnityEngine;

namespace GARRETRA.MiniGame
{
    public class NormalScoringSystem : BaseScoringSystem
    {
        [SerializeField]
        [Header("Normal Scoring System")]
        protected int _maxScore;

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
        
        public override int GetResultScore()
        {
            return (int)_score;
        }
        
        public override int GetStar()
        {
            // _maxScore must be set in the inspector or by a subclass before this is called.
            return _scoreToStartConverter.CalculateStarUseMaxValue(_maxScore, (int)_score);
        }
        
        public override void ResetScore()
        {
            _score = 0;
        }
    }
}
