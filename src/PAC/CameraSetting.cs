/*
 * Serializable camera limits made of two float ranges, one for movement and one for height. Both
 * default to zero to zero, so neither bound allows travel until it is set in the inspector.
 */
using UnityEngine;
using GARRETRA.Utility;

namespace GARRETRA.PAC
{
    [System.Serializable]
    public class CameraSetting
    {
        [SerializeField] private RangeValueFloat _cameraMoveBound = new RangeValueFloat(0f, 0f);
        [SerializeField] private RangeValueFloat _cameraHeightBound = new RangeValueFloat(0f, 0f);

        public RangeValueFloat CameraMoveBound { get { return _cameraMoveBound; } set { _cameraMoveBound = value; } }
        public RangeValueFloat CameraHeightBound { get { return _cameraHeightBound; } set { _cameraHeightBound = value; } }
    }
}
