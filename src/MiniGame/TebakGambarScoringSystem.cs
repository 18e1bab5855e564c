/*
 * Spreads a 10000 maximum across moves, scales each correct move down by the wrong attempts, and
 * sets star thresholds from the answer count. SetMaxScore must run first, since CorrectMove
 * divides by the answer count it stores.
 */
using UnityEngine;

namespace GARRETRA.MiniGame
{
    public class TebakGambarScoringSystem : NormalScoringSystem
    {
        [SerializeField]
        private int _baseCorrectScore = 300;

        private int _questionCount = 0;
        private int _answerCount = 0;

        public void CorrectMove(int totalWrongMove)
        {
            // The arithmetic is done in integers before being stored as a float. Example: base
            // 1000, 4 answers and 1 wrong give 1000 * 3 / 4 = 750.
            float totalScore = _baseCorrectScore * (_answerCount - totalWrongMove) / _answerCount;
            AddScore(totalScore);
        }

        public void SetMaxScore(int totalMove, int answerCount)
        {
            _maxScore = 10000;
            _baseCorrectScore = _maxScore/totalMove;
            _answerCount = answerCount;

            _scoreToStartConverter.OneStarThresholder = 1f / answerCount;
            _scoreToStartConverter.TwoStarThresholder = answerCount/2f / answerCount;
            _scoreToStartConverter.ThreeStarThresholder = 1f;
        }
    }
}
