/*
 * Scrolls one background layer against the player's travel: Set scales x and y by the multipliers,
 * wraps each into [0, refresh) when a refresh length is set, and negates the result.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.ButtonMashing
{
    public class ParallaxBackground : MonoBehaviour
    {
        [SerializeField]
        private float _xRefresh;
        [SerializeField]
        private float _yRefresh;
        [SerializeField]
        private float _xMultiplier = 1f;
        [SerializeField]
        private float _yMultiplier = 1f;

        /// <summary>
        /// E.g. x 1600, multiplier 0.5, refresh 512: 800 wraps to 288, so the local x is -288.
        /// </summary>
        public void Set(float x, float y)
        {
            float xPos = x * _xMultiplier;
            if (_xRefresh > 0f)
            {
                xPos = Mathf.Repeat(xPos, _xRefresh);
            }
            float yPos = y * _yMultiplier;
            if (_yRefresh > 0f)
            {
                yPos = Mathf.Repeat(yPos, _yRefresh);
            }
            transform.localPosition = new Vector3(-xPos, -yPos);
        }
    }
}
