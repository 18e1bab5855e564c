/*
 * Per-object flag marking a spawned note as part of a hold or as a single tap.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.SuratPendek
{
	public class Note : MonoBehaviour
	{
		[SerializeField]
		private bool _isHold;

		public bool IsHold
		{
			get => _isHold;
			set => _isHold = value;
		}
	}
}
