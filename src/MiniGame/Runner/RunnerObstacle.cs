/*
 * Marks a track item with the type that GameManager branches on: coins score, crashes end the run,
 * and fuel and fall hits do nothing. It also carries id, pool index, speed and fuel values, and
 * plays its own sound through AudioManager.
 */
using com.kleberswf.lib.core;
using UnityEngine;

namespace GARRETRA.MiniGame.Runner
{
    public class RunnerObstacle : MonoBehaviour
    {
        public enum ObstacleType
        {
    		ObstacleCrash,
    		ObstacleFall,
    		Fuel,
    		CoinRoot,
    		Coin
    	}
        public int ObstacleId = 0;
    	public int IdxInPool = 0;
        public ObstacleType Type = ObstacleType.ObstacleCrash;
    	public float Speed = 0f;
    	public float FuelValue = 0f;
        [SerializeField] private AudioDetail _audio;

    	private bool _isCrashed = false;
        private Animator _animator;

        private void OnEnable()
        {
        	// Reset on every enable, so an instance that is enabled again starts uncrashed.
        	_isCrashed = false;
        }

        void Start() {
            _animator = GetComponentInChildren<Animator>();
        }

        private void OnDestroy() {
            _audio = null;
            _animator = null;
        }

        public void PlaySFX () {
            AudioManager.Instance.PlaySFX (_audio);
        }
    }
}
