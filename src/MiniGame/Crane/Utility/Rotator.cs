/*
 * Spins its object about the negative z axis at 60 degrees per second until IsGameEnded is set.
 * Start clears the flag, so a value set before Start is discarded.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.Crane.Utility
{

    public class Rotator : MonoBehaviour
    {
        #region Private Variables

        private bool _isGameEnded;

        #endregion Private Variables

        #region Getter Setter

        public bool IsGameEnded
        {
            get
            {
                return _isGameEnded;
            }
            set
            {
                _isGameEnded = value;
            }
        }

        #endregion Getter Setter

        #region Unity Lifecycle Event

        void Start()
        {
            _isGameEnded = false;
        }

        void Update()
        {
            if (!_isGameEnded)
            {
                Vector3 rotator = new Vector3(0, 0, 60);

                // Scaling by Time.deltaTime keeps the rate frame-independent; at 60 fps each frame
                // turns 1 degree.
                transform.Rotate(-rotator * Time.deltaTime);
            }
        }

        #endregion
    }
}
