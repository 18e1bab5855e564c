/*
 * Scores this game: each match earns a base plus the group size squared, each finished objective a
 * fixed bonus, and the task count against _maxTask gives progress and stars.
 */
using GARRETRA.MiniGame.ScoringSystem;
using UnityEngine;

namespace GARRETRA.MiniGame.MatchThree.Hijaiyah3
{
	public class ScoringSystem : BaseScoringSystem
	{
		[SerializeField] private int _maxTask;
		private int _completedTask;

		[SerializeField] private int _baseMatchScore = 100;
		[SerializeField] private int _finishTaskScore = 500;

		public int Match(int lengthMatch)
		{
			// A group of 3 with base 100 scores 100 + 9 = 109.
			int slotScore = _baseMatchScore + (int)Mathf.Pow(lengthMatch, 2);
			AddScore(slotScore);
			return slotScore;
		}

		public int FinishTask()
		{
			AddScore(_finishTaskScore);

			return _finishTaskScore;
		}

		public void CompletedATask()
		{
			_completedTask++;
		}

		public float GetProgress()
		{
			Debug.LogFormat("Completed Task : {0}, Max : {1}, => {2}", _completedTask, _maxTask, _completedTask / (float) _maxTask);
			// Float division: with _maxTask 0 this yields NaN or infinity instead of throwing.
			return _completedTask / (float) _maxTask;
		}

		public override int GetResultScore()
		{
			return (int) _score;
		}

		public override int GetStar()
		{
			return _scoreToStartConverter.CalculateStarUseMaxValue(_maxTask, _completedTask);
		}

		public override void ResetScore()
		{
			_score = 0;
		}
	}
}
