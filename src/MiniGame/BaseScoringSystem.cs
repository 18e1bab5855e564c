/*
 * Base for the minigame scoring components: a float running score that subclasses add to or reset,
 * and a ScoreToStarConverter that subclasses hand their results to in GetStar.
 */
using UnityEngine;

namespace GARRETRA.MiniGame
{
    public abstract class BaseScoringSystem : MonoBehaviour
    {
        [Header("Base Scoring System")]
        [SerializeField]
        protected float _score = 0;

        [SerializeField]
        protected ScoreToStarConverter _scoreToStartConverter;

        public int Score
        {
            // The cast truncates, so a score of 149.9 reads as 149.
            get { return (int)_score; }
        }

        public float ScoreFloat
        {
            get { return (int)_score; }
        }

        public ScoreToStarConverter ScoreToStartConverter
        {
            get
            {
                return _scoreToStartConverter;
            }

            set
            {
                _scoreToStartConverter = value;
            }
        }

        /// <summary>
        /// Both overloads floor the total at zero, so a negative addition can bring the score to 0
        /// but not below.
        /// </summary>
        public void AddScore(int addScore)
        {
            _score += addScore;
            _score = _score < 0 ? 0 : _score;
        }

        public void AddScore(float addScore)
        {
            _score += addScore;
            _score = Mathf.Clamp(_score, 0f, float.PositiveInfinity);
        }

        public abstract int GetResultScore();
        public abstract int GetStar();
        public abstract void ResetScore();

        protected virtual void OnDestroy()
        {
            _scoreToStartConverter = null;
        }
    }
}
