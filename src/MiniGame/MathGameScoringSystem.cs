/*
 * Scores questions by retries: each answer adds the base amount minus a penalty per retry, floored
 * at zero per question. SetMaxScore sets the star maximum to 90% of a perfect run. The
 * one-argument AddScore hides the base int overload, so for calls through this type the int is a
 * retry count, not points.
 */
using UnityEngine;

namespace GARRETRA.MiniGame
{
    [System.Serializable]
    public class MathGameScoringSystem : BaseScoringSystem
    {
        [SerializeField]
        private int _maxScore;

        [SerializeField]
        private int _baseScorePerQuestion = 100;

        [SerializeField]
        private int _penaltyPerRetry = 25;

        public int BaseScorePerQuestion
        {
            set
            {
                _baseScorePerQuestion = value;
            }
        }

        public int PenaltyPerRetry
        {
            set
            {
                _penaltyPerRetry = value;
            }
        }

        public int MaxScore
        {
            get 
            {
                return _maxScore;
            }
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
            _score = 0;
        }

        public void SetMaxScore(int questionCount) // sebaiknya dipanggil saat random problem.
        {
            // Example: 10 questions at 100 each give a maximum of 900, so a run with one retry on
            // a single question scores 975, above that maximum.
            _maxScore = (int) (questionCount * _baseScorePerQuestion *0.9f); // persen hasil kali base score dengan question of count untuk nilai terbaik.
        }

        public void AddScore(int retryCount)
        {
            // Example: with a penalty of 25, two retries add 50, and four or more add 0.
            _score += Mathf.Clamp(_baseScorePerQuestion - (_penaltyPerRetry * retryCount), 0, float.MaxValue);
        }
    }
}
