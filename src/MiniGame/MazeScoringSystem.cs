/*
 * Scores a maze run from totals passed in at the end. CalculateResult stores them, GetResultScore
 * then adds the time bonus, the cats caught and the goal items caught, and GetStar rates only the
 * share of goal items caught. Time remaining counts only when the run is completed.
 */
using UnityEngine;

namespace GARRETRA.MiniGame
{
    [System.Serializable]
    public class MazeScoringSystem : BaseScoringSystem
    {
        private int _goalItemCount;
        private int _goalItemCaught;
        private int _catCaught;
        private int _timeRemaining;
        private bool _isCompleted;        

        [Header("Super Scoring System")]
        [SerializeField]
        private int _catScore = 150;

        [SerializeField]
        private int _timeBonusScore = 10;

        [SerializeField]
        private int _goalItemScore = 100;

        public void CalculateResult(int currentItem, int totalItem, int currentCat, bool isComplete, int timeRemaining)
        {
            _goalItemCaught = currentItem;
            _goalItemCount = totalItem;
            _catCaught = currentCat;
            _isCompleted = isComplete;
            if (_isCompleted)
            {
                _timeRemaining = timeRemaining;
            }
            else
            {
                _timeRemaining = 0;
            }

            // Overrides the serialized item value so that catching every goal item totals about
            // 8000. Integer division can leave it slightly short: 16 items give 500 each, while 3
            // items give 2666 each, 7998 in all.
            _goalItemScore = 8000 / _goalItemCount;
        }        
        
        public override int GetResultScore()
        {
            // Needs CalculateResult first. Example: 20 s left, 2 cats and 16 of 16 items give 200
            // + 300 + 8000 = 8500.
            _score = (_timeRemaining * _timeBonusScore) + (_catCaught * _catScore) + (_goalItemCaught * _goalItemScore);
            return (int)_score;
        }
        
        public override int GetStar()
        {
            return _scoreToStartConverter.CalculateStarUseMaxValue(_goalItemCount, _goalItemCaught);
        }
        
        public override void ResetScore()
        {
            _score = 0;
        }
    }
}
