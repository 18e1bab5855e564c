/*
 * Shows one goal slot: a background and hijaiyah sprite with a "count/max" counter. The slot stays
 * hidden until Init fills it. Callers then refresh the counter with UpdateNumberText. Complete
 * plays the done effect once and then swaps the counter for the done symbol.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace GARRETRA.MiniGame.MatchThree.Hijaiyah3
{
    public class UIObjective : MonoBehaviour
    {
        [SerializeField] private Image _background;
        [SerializeField] private Image _hijaiyah;
        [SerializeField] private Text _number;

        [SerializeField] private Image _doneSymbol;
        [SerializeField] private ParticleSystem _doneEffect;

        private bool _isComplete;

        private void Awake()
        {
            // The slot stays invisible until Init assigns its sprites and turns it on.
            gameObject.SetActive(false);
        }

        private void OnDestroy()
        {
            _background = null;
            _hijaiyah = null;
            _number = null;
            _doneSymbol = null;
            _doneEffect = null;
        }

        public void Init(Sprite background, Sprite hijiyah, int maxNumber)
        {
            _background.sprite = background;
            _hijaiyah.sprite = hijiyah;

            _doneSymbol.gameObject.SetActive(false);
            _number.gameObject.SetActive(true);

            // The counter starts at zero, so a max of 5 shows "0/5".
            UpdateNumberText(0, maxNumber);

            gameObject.SetActive(true);
        }

        public void UpdateNumberText(int number, int maxNumber)
        {
            // The text object is turned off, rewritten and turned back on, so the new text shows
            // as soon as it is set.
            _number.gameObject.SetActive(false);
            _number.text = $"{number}/{maxNumber}";
            _number.gameObject.SetActive(true);
        }

        public void Complete()
        {
            // The guard makes repeat calls do nothing, so the effect and the swap happen only once
            // per slot.
            if (_isComplete) return;
            _isComplete = true;

            StartCoroutine(ShowEffect());
        }

        private IEnumerator ShowEffect()
        {
            _doneEffect.Play();
            while (_doneEffect.isPlaying) yield return null;
            _number.gameObject.SetActive(false);
            _doneSymbol.gameObject.SetActive(true);
        }
    }
}
