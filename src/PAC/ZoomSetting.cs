/*
 * Serializable zoom tuning: a scale multiplier range defaulting to 0.5–1, a scale speed of 0.1 and
 * a zoom threshold of -2.
 */
using GARRETRA.Utility;
using UnityEngine;

namespace GARRETRA.PAC
{
    [System.Serializable]
    public class ZoomSetting
    {
        [SerializeField] private RangeValueFloat _scaleRangeMultiplier = new RangeValueFloat(0.5f, 1f);
        [SerializeField] private float _scaleSpeed = 0.1f;
        [SerializeField] private float _zoomThreshold = -2f;

        public float ScaleSpeed { get { return _scaleSpeed; } set { _scaleSpeed = value; } }
        public RangeValueFloat ScaleRangeMultiplier { get { return _scaleRangeMultiplier; } set { _scaleRangeMultiplier = value; } }
        public float ZoomThreshold { get { return _zoomThreshold; } set { _zoomThreshold = value; } }
    }
}
