/*
 * Spawns cars at its own position while the light is green and hands out queued stop positions for
 * each direction during red. GameManager calls TrafficLightBehavior on every light change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GARRETRA.MiniGame.SebrangJalan
{
    public class CarManager : MonoBehaviour
    {
        #region Fields

        [SerializeField] private GameObject _carPrefabs;
        public GameManager GameMgr;
        private bool _spawnCar;
        private float _spawnTime;
        private List<bool> _carQueue;

        #endregion

        #region Unity Callback

        private void Awake()
        {
            _spawnTime = 0f;
            _carQueue = new List<bool>();
        }

        #endregion

        #region Custom Function

        /// <summary>
        /// Spawns one car every 2.5 to 7 seconds while _spawnCar stays true. The flag is checked
        /// again after the wait, so a light that turns red mid-wait spawns nothing. Each car is
        /// parented here so CarBehavior can find this manager, and it is given the GameManager.
        /// </summary>
        IEnumerator SpawnCar()
        {
            while (_spawnCar == true)
            {
                _spawnTime = UnityEngine.Random.Range(2.5f, 7f);
                yield return new WaitForSeconds(_spawnTime);
                if (_spawnCar == true)
                {
                    var car = Instantiate(_carPrefabs, this.transform.position, transform.rotation);
                    car.transform.parent = transform;

                    var carB = car.GetComponent<CarBehavior>();
                    carB.GameMgr = this.GameMgr;
                }
            }
        }

        public void TrafficLightBehavior(bool trafficLightState)
        {
            _spawnCar = trafficLightState;
            if (trafficLightState == true)
            {
                StartCoroutine(SpawnCar());
                // A new green clears the stop queue, so the next red starts again from the first
                // slot.
                _carQueue.Clear();
            }
            else
            {
                StopCoroutine(SpawnCar());
            }
        }

        /// <summary>
        /// Registers a car and returns its stop x from how many cars of that direction are queued.
        /// True cars stop 5.1 apart starting at -0.9 (the third at -11.1); others stop 6.5 apart
        /// starting at 8.5 (the second at 15).
        /// </summary>
        public float DistanceToStop(bool carDirection)
        {
            _carQueue.Add(carDirection);
            var sameDirectionCarQueue = _carQueue.FindAll(x => x == carDirection);
            Debug.Log(sameDirectionCarQueue);

            if(carDirection == true)
            return -0.9f + (-5.1f * (sameDirectionCarQueue.Count - 1));
            else
            return 8.5f + (6.5f * (sameDirectionCarQueue.Count - 1));
        }
        #endregion
    }
}
