/*
 * Keeps the cooking score as a float, with a maximum and a per-goal score set from outside, and
 * turns it into a final score and star count using the time left on the Timer on the same object.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.Masak {
  [RequireComponent (typeof (Timer))]
  public class MasakScoringSystem : BaseScoringSystem {
    private Timer _timer;
    private float _maxScore;
    private float _scorePerSuccess;

    [SerializeField]
    private float _bonusTimeScore = 50f;

    private void Awake () {
      _timer = GetComponent<Timer> ();
    }

    protected override void OnDestroy () {
      base.OnDestroy ();
      _timer = null;
    }

    public float MaxScore { get { return _maxScore; } set { _maxScore = value; } }
    public float FoodItemSuccessScore { get { return _scorePerSuccess; } set { _scorePerSuccess = value; } }
    public float BonusTimeScore { get { return _bonusTimeScore; } set { _bonusTimeScore = value; } }

    /// <summary>
    /// Adds remaining seconds times _bonusTimeScore into the stored score before flooring; for
    /// example, 10000 with 20 s left at 50 gives 11000.
    /// </summary>
    public override int GetResultScore () {
      _score += _timer.GetCurrentTimer () * _bonusTimeScore;
      return Mathf.FloorToInt (_score);
    }

    /// <summary>
    /// Uses the stored score as it stands, so any time bonus already added by GetResultScore counts
    /// toward the stars.
    /// </summary>
    public override int GetStar () {
      return ScoreToStartConverter.CalculateStarUseMaxValue ((int) _maxScore, (int) _score);
    }

    public override void ResetScore () {
      _score = 0;
    }
  }
}
