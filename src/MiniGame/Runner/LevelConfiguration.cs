/*
 * Holds one level's runner setup as an asset: a prefab that GameManager instantiates under the
 * player's renderer at RendererPosition, and the Spine animation names that Run and Idle play. It
 * can also hold a chaser prefab. When a chaser is set, GameManager creates it under the canvas and
 * adds AdditionalRunnerOffset to the player's start x.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.Runner
{
    public class LevelConfiguration : ScriptableObject
    {
        [SerializeField] private GameObject _runnerRenderer;
        [SerializeField] private Vector3 _rendererPosition;
        [SerializeField] private string _runAnimName;
        [SerializeField] private string _idleAnimName;
        /// <summary>
        /// Optional; when this is null, the game runs without a chaser and without the extra
        /// offset.
        /// </summary>
        [SerializeField] private GameObject _chaserObject;
        [SerializeField] private float _additionalRunnerOffset;

        public float AdditionalRunnerOffset {
            get { return _additionalRunnerOffset; }
            set { _additionalRunnerOffset = value; }
        }

        public string RunAnimName {
            get { return _runAnimName; }
            set { _runAnimName = value; }
        }

        public string IdleAnimName {
            get { return _idleAnimName; }
            set { _idleAnimName = value; }
        }

        public GameObject RunnerRenderer {
            get { return _runnerRenderer; }
            set { _runnerRenderer = value; }
        }

        public Vector3 RendererPosition {
            get { return _rendererPosition; }
            set { _rendererPosition = value; }
        }

        public GameObject ChaserObject {
            get { return _chaserObject; }
            set { _chaserObject = value; }
        }
    }
}
