/*
 * Serializable straight line y = m·x + c whose slope and intercept are set in the inspector.
 */
using UnityEngine;

namespace GARRETRA.Utility
{
    [System.Serializable]
    public class LinearFunction
    {
        [SerializeField] private float _m = default;
        [SerializeField] private float _c = default;

        public float GetY(float x)
        {
            return _m * x + _c;
        }
    }
}
