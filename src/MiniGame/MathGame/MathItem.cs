/*
 * A tappable item that shows a number or expression and holds its numeric value. Each setup gives
 * it a random color, a pop-in scale and an endless small drift. GameManager sets the text and
 * value through SetMathItem and compares Value against its sorted list.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace GARRETRA.MiniGame.MathGame
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class MathItem : MonoBehaviour
    {
        [SerializeField] private Text _text;

        [SerializeField] private string _showText;
        [SerializeField] private float _value;

        [SerializeField, Header("HSV values"), Range(0f, 1f)] private float _minH;
        [SerializeField, Range(0f, 1f)] private float _maxH;
        [SerializeField, Range(0f, 1f)] private float _minS;
        [SerializeField, Range(0f, 1f)] private float _maxS;
        [SerializeField, Range(0f, 1f)] private float _minV;
        [SerializeField, Range(0f, 1f)] private float _maxV;

        public string ShowText
        {
            get { return _showText; }
        }

        public float Value
        {
            get { return _value; }
        }

        private void Start()
        {
            // Each lower bound is clamped to its upper bound, so every Random.Range below gets an
            // ordered range.
            if (_minH > _maxH) _minH = _maxH;
            if (_minS > _maxS) _minS = _maxS;
            if (_minV > _maxV) _minV = _maxV;

            Vector3 newScale = transform.position;
            // The scale starts at zero so the pop-in tween grows the item from nothing.
            transform.localScale = Vector3.zero;

            // random Hue value
            float[] hueAcceptablePoints = { 1f / 6f, 3f / 6f };
            float h = Random.Range(_minH, _maxH);
            // Hues that fall between 1/6 and 3/6 snap to the nearer edge. For example, 0.3 is
            // 0.133 from 1/6 and 0.2 from 0.5, so it becomes 1/6.
            if (h >= hueAcceptablePoints[0] && h <= hueAcceptablePoints[1])
            {
                if (Mathf.Abs(h - hueAcceptablePoints[0]) < Mathf.Abs(h - hueAcceptablePoints[1]))
                {
                    h = hueAcceptablePoints[0];
                }
                else
                {
                    h = hueAcceptablePoints[1];
                }
            }
            float s = Random.Range(_minS, _maxS);
            float v = Random.Range(_minV, _maxV);
            GetComponent<SpriteRenderer>().color = Color.HSVToRGB(h, s, v);

            // assign the text
            _text.text = _showText;

            //pop up effect
            float scale = Random.Range(0.95f, 1.5f);

            // The item overshoots by 0.3 over 0.4 seconds, then settles to its random scale over
            // 0.1 seconds.
            transform.DOScale(scale + 0.3f, 0.4f).OnComplete(() =>
            {
                transform.DOScale(scale, 0.1f);
            });

            // float effect
            Sequence seq = DOTween.Sequence();
            float power = Random.Range(0.05f, 0.1f);
            int sgn = GetRandomPlusOrMinus(1);
            float duration = Random.Range(1f, 4f);
            // The four moves trace a diamond whose steps add up to zero. The item returns to its
            // start each cycle, and the loop repeats forever.
            seq.Append(transform.DOBlendableMoveBy(new Vector3(sgn, sgn) * power, duration, false))
            .Append(transform.DOBlendableMoveBy(new Vector3(sgn, -sgn) * power, duration, false))
            .Append(transform.DOBlendableMoveBy(new Vector3(-sgn, -sgn) * power, duration, false))
            .Append(transform.DOBlendableMoveBy(new Vector3(-sgn, sgn) * power, duration, false))
            .SetLoops(-1);
        }

        private void OnDestroy()
        {
            _text = null;
        }

        public void SetMathItem(string shownText, float value)
        {
            _showText = shownText;
            _value = value;
            // Start is called directly, so the text, color and tweens are applied with the new
            // values.
            Start();
        }

        private int GetRandomPlusOrMinus(int val)
        {
            // Random.Range(0, 100) returns an integer from 0 to 99, so each sign has a 50 in 100
            // chance.
            float rand = Random.Range(0, 100);
            if(rand < 50f)
            {
                return -val;
            }
            else
            {
                return val;
            }
        }
    }
}
