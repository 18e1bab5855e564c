/*
 * Serializable chart entry holding a position along the track and whether it ends a hold started
 * by the previous entry.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.SuratPendek
{
	[System.Serializable]
	public class NoteData
	{
		[SerializeField]
		private float _position;

		[SerializeField]
		private bool _isHold;

		public NoteData(float pos, bool isHold)
		{
			_position = pos;
			_isHold = isHold;
		}

		public bool IsHold
		{
			get => _isHold;
			set => _isHold = value;
		}

		public float Position
		{
			get => _position;
			set => _position = value;
		}
	}
}
