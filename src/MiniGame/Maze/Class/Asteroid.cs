/*
 * Flies an object from StartPosition to EndPosition and removes it on arrival. Both positions must
 * be set before Start, which measures the trip and points the object's up axis back toward the
 * start. Each frame it checks MazeGameManager's timer: while the timer runs the object advances,
 * and after it stops the object keeps moving for up to _endDuration seconds, then halts.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.Maze.Class
{
    public class Asteroid : MonoBehaviour
    {
        [SerializeField] public float Speed = 1f;
        
        private Vector3 _startPosition;
        private Vector3 _endPosition;

        private bool _hasArrived;
        private bool _isGameOngoing;
        private float _endDuration = 3f;
        
        private float _distance;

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
            _hasArrived = false;

            _distance = Vector3.Distance(_startPosition, _endPosition);
            transform.up = new Vector2(_startPosition.x - _endPosition.x, _startPosition.y - _endPosition.y).normalized;
        }
        
        private void Update()
        {
            _isGameOngoing = MazeGameManager.Instance.GetTimerStatus();

            if (_isGameOngoing)
            {
                // Speed is a fixed share of the trip, so any trip takes about 30 seconds: a
                // 15-unit path moves 0.5 units per second.
                transform.position = Vector3.MoveTowards(transform.position, _endPosition,
                    Time.deltaTime * _distance / 30f);
            }
            else if (_endDuration > 0f)
            {
                transform.position = Vector3.MoveTowards(transform.position, _endPosition,
                    Time.deltaTime * _distance / 30f);
                _endDuration -= Time.deltaTime;
            }

            if (Vector3.Distance(transform.position,_endPosition) < 0.1)
            {
                _hasArrived = true;
            }

            if (_hasArrived)
            {
                Destroy(gameObject);
            }
        }
    }
}
