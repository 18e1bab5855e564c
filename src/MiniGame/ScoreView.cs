/*
 * Shows an integer score in a Text, optionally zero-padded to scoreLength and currency-formatted.
 * Setting Score records the old value, and UpdateView then shows the new one: either at once, or
 * as a coroutine that counts from the old to the new value over _durationScoreAnimation seconds.
 * Callers set Score first and then call UpdateView.
 */
using com.kleberswf.lib.core;
using GARRETRA.Utility;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.MiniGame
{
    public class ScoreView : MonoBehaviour, IView
    {
        /* Fields */
        [Header("Score View")]
        [SerializeField]
        private Text _scoreText;

        [SerializeField]
        private int scoreLength = 6;

        [SerializeField]
        private bool IsAnimation = false;

        [SerializeField]
        private float _durationScoreAnimation = 1;

        [SerializeField]
        private bool _fillEmptyDigitWithZero = true;

        [SerializeField]
        private bool _currencyFormat = false;

        private int _prevScore = 0;
        private int _score = 0;
        private Coroutine _updateScoreCoroutine;

        /* Getter & Setter */
        public int Score
        {
            get { return _score; }
            set
            {
                // Each set moves the current value into _prevScore. Two sets before one UpdateView
                // therefore animate from the middle value, not the first.
                _prevScore = _score;
                _score = value;
            }
        }

        private void OnDestroy()
        {
            _scoreText = null;
        }

        /* Public Functions */
        public void UpdateView()
        {
            if (IsAnimation)
            {
                // Stopping any running count first keeps a single coroutine writing to the text.
                if (_updateScoreCoroutine != null)
                {
                    StopCoroutine(_updateScoreCoroutine);
                }
                _updateScoreCoroutine = StartCoroutine(UpdateScore());
            }
            else
            {
                UpdateText(_score);
            }
        }

        /* Private Functions */
        private IEnumerator UpdateScore()
        {
            float tempScore = _prevScore;
            // The rate is chosen so the change takes about the animation duration. For example,
            // going from 100 to 400 with a duration of 1 counts at 300 per second.
            float speed = Mathf.Abs((_prevScore - _score) / _durationScoreAnimation);

            if (_prevScore < _score)
            {
                while (tempScore < _score)
                {
                    // Yielding before each step leaves the first frame showing the old text.
                    yield return null;
                    tempScore += Time.deltaTime * speed;
                    UpdateText((int)tempScore);
                }
            }
            else
            {
                while (tempScore > _score)
                {
                    yield return null;
                    tempScore -= Time.deltaTime * speed;
                    UpdateText((int)tempScore);
                }
            }

            // The loop can stop on a truncated or overshot value, so the exact target is written
            // last.
            UpdateText(_score);
        }

        private void UpdateText(int score)
        {
            string text = score.ToString();
            int textLength = text.Length;

            if (_fillEmptyDigitWithZero)
            {
                text = text.ToDigitalNumber(scoreLength);
            }

            if (_currencyFormat)
            {
                text = text.ToCurrencyForamt();
            }

            _scoreText.text = text;
        }

    }
}
