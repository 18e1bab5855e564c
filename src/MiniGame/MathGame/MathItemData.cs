/*
 * Holds one generated question as the text to show and its numeric value. SetStageValues builds
 * these, and GameManager spawns a MathItem from each.
 */
using System;
using UnityEngine;

namespace GARRETRA.MiniGame.MathGame
{
    [Serializable]
    public class MathItemData
    {
        [SerializeField] private string _shownText;
        [SerializeField] private float _realValue;

        public MathItemData(string text, float value)
        {
            _shownText = text;
            _realValue = value;
        }

        public string ShownText
        {
            get { return _shownText; }
        }

        public float Value
        {
            get { return _realValue; }
        }
    }
}
