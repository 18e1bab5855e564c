/*
 * Turns a score into zero to three stars by dividing it by a reference value and testing the
 * fraction against three thresholds, highest tier first, so the first match wins.
 */
using System;
using UnityEngine;

namespace GARRETRA
{
    [Serializable]
    public class ScoreToStarConverter
    {
        [SerializeField, Header("Value In Decimal of Percentage")] private float _oneStarThresholder;

        public float OneStarThresholder
        {
            get { return _oneStarThresholder; }
            set { _oneStarThresholder = value; }
        }

        [SerializeField] private float _twoStarThresholder;

        public float TwoStarThresholder
        {
            get { return _twoStarThresholder; }
            set { _twoStarThresholder = value; }
        }

        [SerializeField] private float _threeStarThresholder;

        public float ThreeStarThresholder
        {
            get { return _threeStarThresholder; }
            set { _threeStarThresholder = value; }
        }

        /// <summary>
        /// For scores where lower is better, the fraction must be at most a threshold. With
        /// thresholds three 1.0, two 1.5 and one 2.0, minValue 20 and value 25 give 1.25, which is
        /// 2 stars; a zero minValue with a positive value gives infinity and 0 stars.
        /// </summary>
        public int CalculateStarUseMinValue(int minValue, int value)
        {
            var fraction = (float)value / minValue;

            if (fraction <= _threeStarThresholder) return 3;
            if (fraction <= _twoStarThresholder) return 2;
            if (fraction <= _oneStarThresholder) return 1;

            return 0;
        }

        /// <summary>
        /// For scores where higher is better, the fraction must reach a threshold. With thresholds
        /// three 0.9, two 0.7 and one 0.5, maxValue 100 and value 80 give 0.8, which is 2 stars.
        /// </summary>
        public int CalculateStarUseMaxValue(int maxValue, int value)
        {
            var fraction = (float)value / maxValue;

            if (fraction >= _threeStarThresholder) return 3;
            if (fraction >= _twoStarThresholder) return 2;
            if (fraction >= _oneStarThresholder) return 1;

            return 0;
        }
    }
}
