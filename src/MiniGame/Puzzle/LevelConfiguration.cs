/*
 * Holds one puzzle level's settings as a ScriptableObject: the puzzle image, the background, the
 * number of grid cells per side, and flags for square pieces and for shuffling when the countdown
 * ends.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.Puzzle
{
	public class LevelConfiguration : ScriptableObject
	{
		[SerializeField, Tooltip("Gambar yang digunakan untuk soal puzzle")]
		private Sprite _puzzleSprite;
		[SerializeField, Tooltip("Gambar yang digunakan untuk latar belakang")]
		private Sprite _backgroundSprite;
		[SerializeField, Tooltip("Berapa banyak patch/grid untuk setiap sisi dari puzzle?")]
		private int _countPatchAtSide;
		[SerializeField, Tooltip("Jika true, maka setiap keping puzzle menjadi persegi (1 grid = 1 keping puzzle)")]
		private bool _squarePiece;
		[SerializeField, Tooltip("Jika true, maka saat selesai hitung mundur posisi keping puzzle langsung diacak")]
		private bool _shuffleAtStart;

		public Sprite PuzzleSprite => _puzzleSprite;
		public bool IsPieceSquare => _squarePiece;
		public Sprite BackgroundSprite => _backgroundSprite;
		/// <summary>
		/// Exposes the single per-side count. No separate vertical count is stored.
		/// </summary>
		public int CountPatchHorizontal => _countPatchAtSide;
		public bool IsShuffleAtStart => _shuffleAtStart;
	}
}
