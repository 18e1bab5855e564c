/*
 * Spawns fireworks at shuffled locations. SpawnFirework starts a coroutine that shuffles the
 * location array. It then spawns a random prefab at each of the first _fireworkSpawnNum locations,
 * or at all of them if there are fewer, waiting a random delay between Min and Max after each;
 * e.g. 5 locations and a count of 3 give 3 fireworks. The shuffled array replaces the field, so
 * each call starts from the last order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityPatterns;
using GARRETRA.Utility;

namespace GARRETRA.MiniGame.MatchThree.Hijaiyah3
{
    public class FireworkManager : MonoBehaviour
    {
        [SerializeField]
        private RectTransform[] _fireworkSpawnLocation;

        [SerializeField]
        private int _fireworkSpawnNum;

        [SerializeField]
        private GameObject[] _fireworkPrefabs;

        [SerializeField]
        private RangeValueFloat _spawnDelay;

        /// <summary>
        /// Drops the serialized array and range references when the object is destroyed.
        /// </summary>
        private void OnDestroy()
        {
            _fireworkSpawnLocation = null;
            _fireworkPrefabs = null;
            _spawnDelay = null;
        }

        public void SpawnFirework()
        {
            StartCoroutine(DoSpawnFirework());
        }

        private IEnumerator DoSpawnFirework()
        {

            _fireworkSpawnLocation = ItemGenerator.Shuffle(_fireworkSpawnLocation);
            for (int i = 0; i < _fireworkSpawnLocation.Length && i < _fireworkSpawnNum; i++)
            {
                GameObject selectedPrefab = _fireworkPrefabs[Random.Range(0, _fireworkPrefabs.Length)];
                // Spawned at the location's world position with the prefab's own local rotation.
                selectedPrefab.Spawn(_fireworkSpawnLocation[i].position, selectedPrefab.transform.localRotation);
                yield return new WaitForSeconds(Random.Range(_spawnDelay.Min, _spawnDelay.Max));
            }
        }
    }
}
