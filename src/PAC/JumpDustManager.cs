/*
 * Spawns jump dust particles whose lifetime, size and speed grow linearly with a jump power value.
 * A single instance comes from a Resources prefab the first time it is needed.
 */
using UnityEngine;
using UnityPatterns;
using UnityPatterns.ObjectPool;
using GARRETRA.Utility;

namespace GARRETRA.PAC
{
    public class JumpDustManager : MonoBehaviour
    {
        [SerializeField] private GameObject _dustPrefab = default;
        [SerializeField] private Vector3 _spawnRotation = default;
        [SerializeField] private LinearFunction _startLifeTimeFunction = default;
        [SerializeField] private LinearFunction _startSize = default;
        [SerializeField] private LinearFunction _startSpeedFunction = default;

        private static JumpDustManager _instance;

        const string _prefabResourcePath = "P&C/Jump Dust Manager";

        /// <summary>
        /// Lazily creates the manager by instantiating the prefab under _prefabResourcePath when no
        /// instance exists yet.
        /// </summary>
        public static JumpDustManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    var go = Instantiate(Resources.Load<GameObject>(_prefabResourcePath));
                    _instance = go.GetComponent<JumpDustManager>();
                }

                return _instance;
            }

            set { _instance = value; }
        }

        private void Awake()
        {
            // A second manager destroys itself and leaves the existing instance in place.
            if (_instance != null && _instance != this)
                Destroy(gameObject);
        }

        private void OnDestroy()
        {
            if (_instance == this) _instance = null;
            _dustPrefab = null;
            _startLifeTimeFunction = null;
            _startSize = null;
            _startSpeedFunction = null;
        }

        public void SpawnDust(float power, Vector3 position)
        {
            // Takes the dust object through the pool Spawn call at the given position, with the
            // configured Euler rotation.
            var go = _dustPrefab.Spawn(position, Quaternion.Euler(_spawnRotation));
            
            var ps = go.GetComponent<ParticleSystem>();
            // Stops the system and turns off looping and play-on-awake, so that reused objects
            // start fresh with the new settings.
            ps.Stop();
            ps.loop = false;
            ps.playOnAwake = false;

            var destroyer = go.GetComponent<Destroyer>();
            if (destroyer == null)
                destroyer = go.AddComponent<Destroyer>();

            // Adds a Destroyer if missing and sets it to end the object after one particle system
            // duration.
            destroyer.Duration = ps.duration;

            // Each setting is m·power + c. For example, m 2 and c 1 at power 3 give 7.
            ps.startLifetime = _startLifeTimeFunction.GetY(power);
            ps.startSize = _startSize.GetY(power);
            ps.startSpeed = _startSpeedFunction.GetY(power);
            ps.Play();
        }
    }
}
