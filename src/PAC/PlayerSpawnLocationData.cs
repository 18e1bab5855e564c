/*
 * Serializable spawn point for the player: a transform, a facing flag and the name of the previous
 * scene, so each entry can match a scene the player arrives from.
 */
using UnityEngine;

namespace GARRETRA.PAC
{
    [System.Serializable]
    public class PlayerSpawnLocationData
    {
        [SerializeField] private Transform _spawnPosition = default;
        [SerializeField] private bool _lookAtRight = default;
        [SerializeField] private string _prevScene = string.Empty;

        public string PrevScene { get { return _prevScene; } set { _prevScene = value; } }
        public Transform SpawnPosition { get { return _spawnPosition; } set { _spawnPosition = value; } }
        public bool LookAtRight { get { return _lookAtRight; } set { _lookAtRight = value; } }
    }
}
