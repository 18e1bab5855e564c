/*
 * Shows the speech-bubble text, applying each change on the next frame rather than at once.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.MiniGame.TebakGambar
{
	public class QuestionHolder : MonoBehaviour
	{
		[SerializeField] private GameObject _questionFrame;
		[SerializeField] private Text _questionText;

		private bool _shouldChange;
		private string _nextText;

		private void Start()
		{
			_shouldChange = false;
		}

		private void Update()
		{
			// Only the latest text set before this frame is applied. For example, two calls in one
			// frame show just the second string.
			if(_shouldChange)
			{
				_questionText.text = _nextText;
				_shouldChange = false;
			}
		}

		private void OnDestroy()
		{
			_questionFrame = null;
			_questionText = null;
		}

		public void SetQuestionText(string text)
		{
			_nextText = text;
			_shouldChange = true;
		}
	}
}
