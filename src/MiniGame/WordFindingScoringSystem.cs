/*
 * Word game scoring in which answered questions and leftover time both earn points against a fixed
 * maximum of 10000. SetMaxScore must run before CalculateScore. It sizes each question's points so
 * a full score is reached with 75% of the time remaining: for example, duration 100, bonus 20 and
 * 10 questions give (10000 - 1500) / 10 = 850. CalculateScore recomputes the score from scratch
 * rather than adding to it.
 */
using System;
using UnityEngine;

namespace GARRETRA.MiniGame
{
    [Serializable]
    public class WordFindingScoringSystem : BaseScoringSystem
    {
        [SerializeField]
        [Header("Word Game")]
        private float _scorePerQuestion = 0;

        [SerializeField]
        private float _timeBonus = 0;

        private float _maxScore;

        public void SetMaxScore(int questionCount, float duration)
        {
            _maxScore = 10000;
            _scorePerQuestion = (_maxScore - (duration * 0.75f * _timeBonus)) / questionCount;
        }

        public void CalculateScore(int answered, float timeRemaining)
        {
            _score = (answered * _scorePerQuestion) + (timeRemaining * _timeBonus);
        }

        public override int GetResultScore()
        {
            return (int)_score;
        }

        public override int GetStar()
        {
            return _scoreToStartConverter.CalculateStarUseMaxValue((int)_maxScore, (int)_score);
        }

        public override void ResetScore()
        {
            _score = 0;
        }
    }
}
