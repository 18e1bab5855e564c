/*
 * Tracks one goal at runtime: the tile type to match, the target Number and the count so far, and
 * mirrors progress in its UIObjective.
 */
using com.kleberswf.lib.ultility;
using UnityEngine;

namespace GARRETRA.MiniGame.MatchThree.Hijaiyah3
{
	[System.Serializable]
	public class Objective
	{
		[SerializeField] private UIObjective _UI;

		private GenerateMatchObject _matchObject;
		private int _number;
		private int _currentNumber;

		public GenerateMatchObject MatchObject
		{
			get { return _matchObject; }
			set { _matchObject = value; }
		}

		public int Number
		{
			get { return _number; }
			set { _number = value; }
		}

		public bool IsCompleted
		{
			get { return _currentNumber >= _number; }
		}

		public bool WillCompleted
		{
			// True when the next increment reaches the target, e.g. 2 of 3; never true for a
			// target of 0.
			get { return _currentNumber == _number - 1; }
		}

		public void Init()
		{
			_UI.Init(_matchObject.OnHold, _matchObject.Hijaiyah, _number);
		}

		/// <summary>
		/// Stops counting once complete; the final increment shows completion instead of the count.
		/// </summary>
		public void IncrementNumber()
		{
			if (_currentNumber >= _number)
				return;

			_currentNumber++;
			if (_currentNumber < _number)
			{
				_UI.UpdateNumberText(_currentNumber, _number);
			}
			else
			{
				_UI.Complete();
			}
		}
	}
}
