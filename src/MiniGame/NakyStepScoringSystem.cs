/*
 * Scores a step puzzle from correct moves plus an end bonus that drops with both the steps taken
 * and the Timer's reading. Stars depend only on the step count compared with the minimum needed.
 * StepCorrect builds the running score, while the bonus, the timer read and the star rating are
 * all computed when asked for.
 */
using UnityEngine;

namespace GARRETRA.MiniGame
{
    [System.Serializable]
    public class NakyStepScoringSystem : BaseScoringSystem
    {
        [SerializeField]
        [Header("Super Scoring System")]
        private int _minimumStepToFinishGame;

        [SerializeField]
        private Timer _timer;

        [SerializeField]
        private int _correctMoveScore = 450;

        [SerializeField]
        private int _bonusScore = 6200;

        [SerializeField]
        private int _totalStepMultiplier = 200;

        [SerializeField]
        private int _durationStepMultiplier = 13;

        public int CorrectMoveScore
        {
            get
            {
                return _correctMoveScore;
            }

            set
            {
                _correctMoveScore = value;
            }
        }

        public int BonusScore
        {
            get
            {
                return _bonusScore;
            }

            set
            {
                _bonusScore = value;
            }
        }

        public int TotalStepMultiplier
        {
            get
            {
                return _totalStepMultiplier;
            }

            set
            {
                _totalStepMultiplier = value;
            }
        }

        public int DurationStepMultiplier
        {
            get
            {
                return _durationStepMultiplier;
            }

            set
            {
                _durationStepMultiplier = value;
            }
        }

        /// <summary>
        /// Never changed here: callers keep it up to date, and both the bonus and the star rating
        /// read it.
        /// </summary>
        public int StepCounter { get; set; }
        
        public Timer Timer
        {
            get
            {
                return _timer;
            }

            set
            {
                _timer = value;
            }
        }

        public void StepCorrect()
        {
            AddScore(_correctMoveScore);
        }

        public override int GetResultScore()
        {
            int totalScore = 0;
            // The bonus is not clamped and can go below zero, lowering the total. Example: 10
            // steps and a timer reading of 60 give 6200 - (2000 + 780) = 3420.
            int totalBonus = _bonusScore - ((StepCounter * _totalStepMultiplier) + ((int)_timer.GetCurrentTimer() * _durationStepMultiplier));
            Debug.LogFormat("Score : {0}, Bonus : {1}", _score, totalBonus);
            // The total is not stored back into _score, so repeated calls return the same value
            // while the inputs stay unchanged.
            totalScore = (int)_score + totalBonus;
            return totalScore;
        }

        public override int GetStar()
        {
            Debug.LogFormat("Minimum Step : {0}, My Step : {1}", _minimumStepToFinishGame, StepCounter);
            // Passes the minimum and the actual step count to the converter's min-value
            // calculation, unlike the max-value calculation used by the other scoring systems.
            return _scoreToStartConverter.CalculateStarUseMinValue(_minimumStepToFinishGame, StepCounter);
        }

        /// <summary>
        /// Only the move score resets; StepCounter and the timer keep their values.
        /// </summary>
        public override void ResetScore()
        {
            _score = 0;
        }
    }
}
