/*
 * Moves one spawned car by pushing its Rigidbody2D with a constant force on each physics step.
 * While the light is red, a car that crosses its side's stop threshold asks its parent CarManager
 * for a place in the queue, brakes there, and drives on once GameManager reports green. A car more
 * than 13 units from zero on either side is destroyed after the frame's updates.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GARRETRA.MiniGame.SebrangJalan
{
    public class CarBehavior : MonoBehaviour
    {
        #region Fields

        [SerializeField] private Vector2 _force = Vector2.zero;
        /// <summary>
        /// Chooses which stop threshold and queue lane apply: true cars stop once x is -0.9 or
        /// lower, others once it is 8.5 or higher.
        /// </summary>
        [SerializeField] private bool _isLeft;

        private bool _destroy;
        private bool _waitGreen;
        private Rigidbody2D _rB2D;
        /// <summary>
        /// Copy of the configured force, restored after a stop because _force is zeroed while the
        /// car waits.
        /// </summary>
        private Vector2 _initForce;
        private CarManager carManager;
        public GameManager GameMgr;

        #endregion

        #region Unity Callback

        void Awake()
        {
            _destroy = false;
            _waitGreen = false;
            _initForce = _force;
            _rB2D = GetComponent<Rigidbody2D>();
        }

        private void Start()
        {
            carManager = this.GetComponentInParent<CarManager>();
        }

        void FixedUpdate()
        {
            _rB2D.AddForce(_force);

            if (GameMgr.TrafficLightState == false)
            {
                if (_isLeft == true)
                {
                    // _waitGreen allows one stop coroutine per red light; it is cleared only when
                    // the car moves again.
                    if (transform.position.x <= -0.9f && _waitGreen == false)
                    {
                        _waitGreen = true;
                        StartCoroutine(StopUntilGreen());
                    }
                }
                else
                {
                    if (transform.position.x >= 8.5f && _waitGreen == false)
                    {
                        _waitGreen = true;
                        StartCoroutine(StopUntilGreen());
                    }
                }
            }

            if (transform.position.x > 13f || transform.position.x < -13f)
            {
                _destroy = true;
            }
        }

        private void LateUpdate()
        {
            if (_destroy == true)
            {
                Destroy(gameObject);
            }
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            // Touching a Hold trigger during red restores the original force.
            if (collision.tag == "Hold" && GameMgr.TrafficLightState == false)
            {
                _force = _initForce;
            }
        }
        #endregion

        #region Custom Function
        /// <summary>
        /// Waits for the car to reach its queued stop x, clears velocity and force, then waits for
        /// green. CarManager.DistanceToStop adds this car to the queue, so it is called once per
        /// stop.
        /// </summary>
        IEnumerator StopUntilGreen()
        {
            var _distanceToStop = carManager.DistanceToStop(_isLeft);
            if (_isLeft)
            {
                yield return new WaitUntil(() => transform.position.x >= _distanceToStop);
                Debug.Log(_distanceToStop + " : " + transform.position.x);
            }
            else
            {
                yield return new WaitUntil(() => transform.position.x <= _distanceToStop);
            }

            _rB2D.velocity = Vector2.zero;
            _force = Vector2.zero;

            yield return new WaitUntil(() => GameMgr.TrafficLightState == true);
            _force = _initForce;
            _waitGreen = false;
        }
        #endregion
    }
}
