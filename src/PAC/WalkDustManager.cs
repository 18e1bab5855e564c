/*
 * Spawns walking-dust particle effects and tunes a given particle system to a movement speed. The
 * single instance is created on first access from a prefab under Resources. SetDustSpeed maps the
 * speed through four linear functions to emission rate, start lifetime, start speed and the peak
 * of the size curve.
 */
using GARRETRA.Utility;
using UnityEngine;
using UnityPatterns;

namespace GARRETRA.PAC {
    public class WalkDustManager : MonoBehaviour {
        private static WalkDustManager _instance;
        const string _prefabResourcePath = "P&C/Walk Dust Manager";
        /// <summary>
        /// When no instance exists, the getter loads the prefab at _prefabResourcePath and
        /// instantiates it. The prefab must carry a WalkDustManager component. The setter lets
        /// another object take over the static slot.
        /// </summary>
        public static WalkDustManager Instance {
            get {
                if (_instance == null) {
                    GameObject go = Instantiate(Resources.Load<GameObject>(_prefabResourcePath));
                    _instance = go.GetComponent<WalkDustManager>();
                }
                return _instance;
            }
            set {
                _instance = value;
            }
        }
        [SerializeField] private GameObject _dustPrefab;
        [SerializeField] private Vector3 _spawnRotation;
        [SerializeField] private LinearFunction _emissionFunction;
        [SerializeField] private LinearFunction _startSpeedFuntion;
        [SerializeField] private LinearFunction _startLifeTimeFunction;
        [SerializeField] private LinearFunction _sizeOverLifeTimeFunction;
        /// <summary>
        /// A second instance destroys itself. Its OnDestroy leaves the static field to the first
        /// one.
        /// </summary>
        private void Awake() {
            if (_instance != null && _instance != this) {
                Destroy(gameObject);
            }
        }

        private void OnDestroy() {
            if (_instance == this) _instance = null;
            _dustPrefab = null;
            _emissionFunction = null;
            _startSpeedFuntion = null;
            _startLifeTimeFunction = null;
            _sizeOverLifeTimeFunction = null;
        }

        /// <summary>
        /// The emission and sizeOverLifetime module structs write through to the particle system,
        /// so assigning their fields through a local copy changes the system. The size curve rises
        /// from 0.05 at birth to the speed-derived value at 75% of lifetime, then ends at 0.4, with
        /// a multiplier of 1.
        /// </summary>
        public void SetDustSpeed(ParticleSystem dust, float speed) {
            if (dust == null) return;
            Debug.LogFormat("speed : {0}",speed);
            var em = dust.emission;
            em.rate = new ParticleSystem.MinMaxCurve(_emissionFunction.GetY(speed));

            dust.startLifetime = _startLifeTimeFunction.GetY(speed);

            dust.startSpeed = _startSpeedFuntion.GetY(speed);

            AnimationCurve curve = new AnimationCurve();
            curve.AddKey(0f, 0.05f);
            curve.AddKey(0.75f, _sizeOverLifeTimeFunction.GetY(speed));
            curve.AddKey(1f, 0.4f);
            var sz = dust.sizeOverLifetime;
            sz.size = new ParticleSystem.MinMaxCurve(1f, curve);
        }

        /// <summary>
        /// The spawned object is set to play once and not on awake, then started here. A Destroyer
        /// is added only when the object lacks one, so repeated setup does not stack components,
        /// and its Duration is set to the particle duration.
        /// </summary>
        public void SpawnDust(Vector3 position) {
            GameObject prefab = _dustPrefab.Spawn(position, Quaternion.Euler(_spawnRotation));
            ParticleSystem particle = prefab.GetComponent<ParticleSystem>();
            particle.loop = false;
            particle.playOnAwake = false;
            Destroyer destroyer = prefab.GetComponent<Destroyer>();
            if (destroyer == null) {
                destroyer = prefab.AddComponent<Destroyer>();
            }
            destroyer.Duration = particle.duration;
            particle.Play();
        }
    }
}
