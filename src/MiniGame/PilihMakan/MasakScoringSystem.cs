/*
 * Scores the cooking round. The score kept by the base system gets a time bonus when
 * GetResultScore runs, and GetStar rates the score against MaxScore. The Timer on the same object,
 * which RequireComponent guarantees, is cached in Awake and supplies the remaining time.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.PilihMakan
{
    [RequireComponent(typeof(Timer))]
    public class MasakScoringSystem : BaseScoringSystem
    {
        [Header("Masak Scoring System")]
        protected Timer Timer;
        /// <summary>
        /// Set from outside through MaxScore and used only as the full-marks value in GetStar.
        /// </summary>
        protected float MaximumScore;

        [SerializeField]
        protected float FoodItemSuccessScore_ = 200f;

        [SerializeField]
        protected float BonusTimeScore_ = 50f;

        public float MaxScore
        {
            set
            {
                MaximumScore = value;
            }

            get
            {
                return MaximumScore;
            }
        }       

        public float FoodItemSuccessScore
        {
            set
            {
                FoodItemSuccessScore_ = value;
            }
            get
            {
                return FoodItemSuccessScore_;
            }
        }

        public float BonusTimeScore
        {
            set
            {
                BonusTimeScore_ = value;
            }
            get
            {
                return BonusTimeScore_;
            }
        }

        private void Awake()
        {
            Timer = GetComponent<Timer>();

        }

        /// <summary>
        /// Mendapatkan hasil score yang di salin kedalam intetger
        /// Berfungsi menambahkan bonus waktu
        /// </summary>
        /// <returns></returns>
        public override int GetResultScore()
        {
            // Each call adds the bonus again, so call it once. Example: with 10.5 seconds left, a
            // bonus of 50 and a score of 400, it adds 10.5 + 525 and returns 935.
            _score += Timer.GetCurrentTimer() + BonusTimeScore_ * Timer.GetCurrentTimer();
            return Mathf.FloorToInt(_score);
        }

        /// <summary>
        /// Mendapatkan jumlah Star yang diperoleh
        /// </summary>
        /// <returns></returns>
        public override int GetStar()
        {
            // Both values are truncated to int. The bonus counts here only if GetResultScore ran
            // first.
            return ScoreToStartConverter.CalculateStarUseMaxValue((int)MaximumScore, (int)_score);
        }

        /// <summary>
        /// Method untuk reset score 
        /// </summary>
        public override void ResetScore()
        {
            _score = 0;
        }
    }
}
