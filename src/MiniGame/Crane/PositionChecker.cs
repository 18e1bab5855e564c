/*
 * Destroys its own GameObject after a countdown: the Duration set from outside is reduced by frame
 * time once Start has run, and the object is removed once it falls below zero.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.Crane
{

    public class PositionChecker : MonoBehaviour
    {
        #region Private Variables

        /// <summary>
        /// If Duration is never set, it starts at 0 and goes negative on the first Update, so the
        /// object is destroyed on its first frame.
        /// </summary>
        private float _duration;

        private bool _isSpawned;

        #endregion Private Variables

        #region Getter/Setter
        public float Duration
        {
            set
            {
                _duration = value;
            }
        }

        #endregion Getter/Setter

        #region Unity Lifecycle Event
        
        void Start()
        {
            _isSpawned = true;
        }

        void Update()
        {
            if (_isSpawned)
            {
                _duration -= Time.deltaTime;
            }

            if (_duration < 0.0f)
            {
                Destroy(gameObject);
            }
        }

        #endregion Unity Lifecycle Event

        #region Methods

        private void DestroyThis()
        {
            Destroy(gameObject);
        }

        #endregion Methods
    }
}
