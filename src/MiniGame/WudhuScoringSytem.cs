/*
 * Scoring where each correct move earns a base value plus a bonus that shrinks by 33 per wrong
 * move, floored at 0. For example, 2 wrong moves give 300 + 34. SetMaxScore spreads 10000 over the
 * moves: 20 moves give 400 base each, so a flawless run of 20 × 500 reaches 10000.
 */
using UnityEngine;

namespace GARRETRA.MiniGame
{
    public class WudhuScoringSytem : NormalScoringSystem
    {
        [SerializeField]
        private float _correctMoveScore = 300f;

        [SerializeField]
        private int _bonusMoveScore = 100;

        [SerializeField]
        private float _reduceBonusMultiplier = 33f;

        public void CorrectMove(int totalWrongMove)
        {
            int bonus = Mathf.Clamp((_bonusMoveScore - (int)(totalWrongMove * _reduceBonusMultiplier)), 0, int.MaxValue);
            int score = (int)(_correctMoveScore + bonus);
            AddScore(score);
        }

        public void SetMaxScore(int totalMove)
        {
            _maxScore = 10000;
            _correctMoveScore = (_maxScore - (totalMove * _bonusMoveScore)) / totalMove;
        }
    }
}
