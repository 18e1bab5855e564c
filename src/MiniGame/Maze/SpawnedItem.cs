using UnityEngine;

namespace GARRETRA.MiniGame.Maze
{
    /// <summary>
    /// A pickup or moving obstacle of a level and how often SpawnManager brings a new one onto
    /// the field while the timer runs.
    /// </summary>
    [System.Serializable]
    public class SpawnedItem
    {
        [SerializeField]
        private GameObject _prefab;
        [SerializeField]
        private float _spawnInterval = 10f;

        public GameObject Prefab { get => _prefab; set => _prefab = value; }
        public float SpawnInterval { get => _spawnInterval; set => _spawnInterval = value; }
    }
}
