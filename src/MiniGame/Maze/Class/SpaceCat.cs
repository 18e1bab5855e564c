/*
 * A bonus pickup that glides back and forth between two points. When the player touches it, it
 * adds a bonus item in MazeGameManager, spawns the pickup effect and removes itself. Its lifetime
 * counts down from _duration. In the last half second it fades out, or it is removed at once if
 * the manager's timer has stopped.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.Maze.Class
{
    public class SpaceCat : Pickables
    {
        [SerializeField]
        private float _duration;

        private Vector3 _startPosition;
        private Vector3 _endPosition;
        private float _distance;
        private float _timeRemaining;
        private float _totalTime;
        private bool _isGameOngoing;

        /// <summary>
        /// Endpoints of the glide, read by Update on every frame.
        /// </summary>
        public Vector3 StartPosition
        {
            get => _startPosition;
            set => _startPosition = value;
        }

        public Vector3 EndPosition
        {
            get => _endPosition;
            set => _endPosition = value;
        }

        private void Start()
        {
            _isGameOngoing = true;
            _timeRemaining = _duration;
            _totalTime = 0.0f;
            _distance = Vector3.Distance(_startPosition, _endPosition);            
        }

        private void Update()
        {
            // Polled each frame so that DestroyThis knows whether the game timer still runs.
            _isGameOngoing = MazeGameManager.Instance.GetTimerStatus();

            _timeRemaining -= Time.deltaTime;

            if (_timeRemaining < 0.5f)
            {
                DestroyThis();
            }

            _totalTime += Time.deltaTime;

            // Halving the time makes each leg take 2 s: at 3 s of total time, PingPong(1.5, 1) =
            // 0.5, the midpoint.
            float percentageComplete = Mathf.PingPong(_totalTime * 0.5f, 1.0f);
            transform.position = Vector3.Lerp(_startPosition, _endPosition, percentageComplete);
        }

        protected override void OnTriggerEnter2D(Collider2D other)
        {
            base.OnTriggerEnter2D(other);

            if (other.gameObject.CompareTag("Player"))
            {
                MazeGameManager.Instance.AddBonusItem();
                _ = Instantiate(_onPickupEffect, transform.position, Quaternion.identity);

                Destroy(gameObject);
            }
        }

        private void DestroyThis()
        {
            if (!_isGameOngoing)
            {
                Destroy(gameObject);
            }
            else
            {
                // Alpha is the time left over 0.5, so the cat fades to transparent over its last
                // half second.
                GetComponent<SpriteRenderer>().color = new Color(1.0f, 1.0f, 1.0f, _timeRemaining / 0.5f);
                if (_timeRemaining < 0.0f)
                {
                    Destroy(gameObject);
                }
            }
        }
    }
}
