using UnityEngine;

namespace GARRETRA.MiniGame.DoaHarian
{
	/// <summary>
	/// The index shared by a slot and the piece that belongs in it.
	/// </summary>
	public class VerseID : MonoBehaviour {
		public int Id { get; set; }
	}
}
