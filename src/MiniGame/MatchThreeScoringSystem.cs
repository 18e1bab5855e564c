/*
 * Adds points per match: each matched block earns a base amount plus a time bonus that shrinks as
 * seconds pass and stops at zero.
 */
using UnityEngine;

namespace GARRETRA.MiniGame
{
    public class MatchThreeScoringSystem : NormalScoringSystem
    {
        [SerializeField]
        [Header("Super Scoring System")]
        private int _scorePerBlock = 50;

        [SerializeField]
        private int _bonus = 10;

        [SerializeField]
        private float _reduceBonusMultiplier = 0.5f;
        
        public void Match(int lengthMatch, float secondPassed)
        {
            // Example: bonus 10, multiplier 0.5 and 6 s passed give 7, so a 3-block match adds (50
            // + 7) * 3 = 171.
            int reducedBonus = Mathf.Clamp(_bonus - (int)(secondPassed * _reduceBonusMultiplier), 0, int.MaxValue);            
            int scorePerMatch = (_scorePerBlock + reducedBonus) * lengthMatch;
            AddScore(scorePerMatch);
        }
    }
}
