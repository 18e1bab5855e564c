/*
 * Displays the question's Latin text and Arabic image. SetQuestion only stores the new values and
 * sets a flag, and Update copies them into the UI on the next frame, so reading CurrentText right
 * after SetQuestion still returns the old text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.MiniGame.TebakAyat
{
    public class QuestionHolder : MonoBehaviour
    {
        [SerializeField]
        private Image _arabic;
        [SerializeField]
        private Text _latin;

        private bool _shouldChange;
        private Sprite _nextImage;
        private string _nextText;

        public string CurrentText
        {
            get { return _latin.text; }
        }

        void Start()
        {
            _shouldChange = false;
        }

        void Update()
        {
            if (_shouldChange)
            {
                _arabic.sprite = _nextImage;
                _latin.text = _nextText;
                _shouldChange = false;
            }
        }

        private void OnDestroy()
        {
            _arabic = null;
            _latin = null;
            _nextImage = null;
        }

        /// <summary>
        /// Calling this twice before the next Update keeps only the last values.
        /// </summary>
        public void SetQuestion(string text, Sprite image)
        {
            _nextImage = image;
            _nextText = text;
            _shouldChange = true;
        }
    }
}
