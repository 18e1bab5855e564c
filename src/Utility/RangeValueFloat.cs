using System;
using UnityEngine;

namespace GARRETRA.Utility
{
    /// <summary>
    /// A range of float values, set in the inspector as its two ends.
    /// </summary>
    [Serializable]
    public class RangeValueFloat
    {
        [SerializeField] private float _min;
        [SerializeField] private float _max;

        public RangeValueFloat(float min, float max)
        {
            _min = min;
            _max = max;
        }

        public float Min { get { return _min; } set { _min = value; } }
        public float Max { get { return _max; } set { _max = value; } }
    }
}
