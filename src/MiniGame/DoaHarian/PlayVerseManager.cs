using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.MiniGame.DoaHarian
{
	/// <summary>
	/// Shows a piece of the prayer and plays its verse; the right and wrong symbols mark it after
	/// judging. The play-all button holds one for the full prayer.
	/// </summary>
	public class PlayVerseManager : MonoBehaviour {
		[SerializeField] Image _myImage;
		[SerializeField] GameObject _rightSymbol;
		[SerializeField] GameObject _wrongSymbol;

		AudioDetail _verseAudio;

		public Image MyImage {
			get { return _myImage; }
		}

		void OnDestroy() {
			_myImage = null;
			_rightSymbol = null;
			_wrongSymbol = null;
			_verseAudio = null;
		}

		public void InitVerse(AudioDetail verseAudio) {
			_verseAudio = verseAudio;
		}

		public void InitVerse(AudioDetail verseAudio, Sprite verseSprite) {
			InitVerse(verseAudio);
			_myImage.sprite = verseSprite;
		}

		public void ShowRightSymbol() {
			_rightSymbol.SetActive(true);
			_wrongSymbol.SetActive(false);
		}

		public void ShowWrongSymbol() {
			_rightSymbol.SetActive(false);
			_wrongSymbol.SetActive(true);
		}

		public void DisableAllSymbol() {
			_rightSymbol.SetActive(false);
			_wrongSymbol.SetActive(false);
		}

		/// <summary>
		/// Plays the verse and ends when its clip does.
		/// </summary>
		public IEnumerator DoPlayVerse() {
			AudioManager.Instance.PlaySFX(_verseAudio);
			yield return new WaitForSeconds(_verseAudio.Clip.length);
		}
	}
}
