using UnityEngine;

namespace GARRETRA.MiniGame.DoaHarian
{
	/// <summary>
	/// One slot and its piece: the slot's rect, the verse it plays, and the image's rect and scale
	/// inside the piece.
	/// </summary>
	[System.Serializable]
	public class PieceOfVerse {
		[SerializeField] Rect _rectData = new Rect(0, 0, 0, 0);
		[SerializeField] AudioDetail _verseAudio;
		[SerializeField] Sprite _verseSprite;
		[SerializeField] Rect _verseRectData = new Rect(0, 0, 0, 0);
		[SerializeField] Vector3 _imageScale = Vector3.one;

		public Rect RectData {
			get { return _rectData; }
			set { _rectData = value; }
		}
		public AudioDetail VerseAudio {
			get { return _verseAudio; }
			set { _verseAudio = value; }
		}
		public Sprite VerseSprite {
			get { return _verseSprite; }
			set { _verseSprite = value; }
		}
		public Rect VerseRectData {
			get { return _verseRectData; }
			set { _verseRectData = value; }
		}
		public Vector3 ImageScale {
			get { return _imageScale; }
			set { _imageScale = value; }
		}
	}
}
