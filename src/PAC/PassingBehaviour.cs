/*
 * Sends an object across the screen again and again with a four-state machine in Update. Idle puts
 * the object back at its start position and gives its Rigidbody2D a fixed velocity. The object
 * then waits to become visible and then invisible again, and finally waits out a random interval
 * before the next pass. Awake must fetch the Rigidbody2D before Start records the start position
 * and Update drives it.
 */
namespace GARRETRA.PAC
{
    using System;
    using System.Linq;
    using Spine.Unity;
    using UnityEngine;
    using GARRETRA.Utility;

    public class PassingBehaviour : MonoBehaviour
    {
        private enum FlyingState
        {
            Idle,
            Entering,
            LeavingOut,
            Out
        }

        [SerializeField]
        private Renderer _renderer;
        [SerializeField]
        private RangeValueFloat _interval;
        [SerializeField]
        private Vector2 _velocitySpeed;

        private Rigidbody2D _rigidBody;
        private float _durationCounter;
        private Vector3 _startPosition;
        private FlyingState _flyingState;

        private bool _idle
        {
            get { return _rigidBody.velocity == Vector2.zero; }
        }

        private void Awake()
        {
            _rigidBody = GetComponent<Rigidbody2D>();
        }

        private void Start()
        {
            _rigidBody.velocity = Vector2.zero;
            _startPosition = transform.position;
        }

        private void Update()
        {
            // Renderer.isVisible is true while any camera renders the object, the editor's Scene
            // view included, so a pass only ends once the object has left every camera.
            switch (_flyingState)
            {
                case FlyingState.Idle:
                    // Idle
                    transform.position = _startPosition;
                    _rigidBody.velocity = _velocitySpeed;
                    _flyingState = FlyingState.Entering;
                    break;
                case FlyingState.Entering:
                    // Entering
                    if (_renderer.isVisible)
                    {
                        // Entering waits for the first visible frame, so an object that starts
                        // off-screen is not taken as already gone.
                        _flyingState = FlyingState.LeavingOut;
                    }
                    break;
                case FlyingState.LeavingOut:
                    // Fly Across
                    if (!_renderer.isVisible)
                    {
                        _flyingState = FlyingState.Out;
                    }
                    break;
                case FlyingState.Out:
                    // Wait Before Next Pass
                    if (_durationCounter <= 0f)
                    {
                        _flyingState = FlyingState.Idle;
                        // Stopping here holds the object still for the one frame before Idle moves
                        // it back and launches it again.
                        _rigidBody.velocity = Vector2.zero;
                        // The interval drawn here is only counted down in the next Out state, so
                        // the first pass is followed at once by a second one. For example, with a
                        // 2–5 range, a 3 s draw is waited out after the second pass.
                        _durationCounter = UnityEngine.Random.Range(_interval.Min, _interval.Max);
                    }
                    else
                    {
                        _durationCounter -= Time.deltaTime;
                    }
                    break;
            }
        }

        private void OnDestroy()
        {
            _renderer = null;
            _interval = null;
            _rigidBody = null;
        }
    }
}
