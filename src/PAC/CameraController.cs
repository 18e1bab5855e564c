using System.Collections;
using com.kleberswf.lib.core;
using UnityEngine;
using UnityEngine.Events;

namespace GARRETRA.PAC
{
    /// <summary>
    /// The episode camera: follows its target within the scene's camera bounds, moves to a new
    /// target at once or over a while, and zooms to a part of its starting size.
    /// </summary>
    public class CameraController : Singleton<CameraController>
    {
        [SerializeField] private Camera _camera;
        [SerializeField] private Transform _target;

        public UnityAction OnCameraTargetChanged;
        public UnityAction OnZoomCompleted;

        private float _defaultOrthographicSize;
        private Coroutine _moving;

        public Camera Camera { get { return _camera; } }

        protected override void Awake()
        {
            base.Awake();
            if (_camera == null)
                _camera = GetComponent<Camera>();
            _defaultOrthographicSize = _camera.orthographicSize;
        }

        private void LateUpdate()
        {
            if (_moving == null && _target != null)
                transform.position = Bounded(_target.position);
        }

        /// <summary>
        /// The orthographic size a zoom by that multiple reaches: 1 is the starting size, less is
        /// nearer.
        /// </summary>
        public float CalculateTargetOrthographicSize(float multiple)
        {
            return _defaultOrthographicSize * multiple;
        }

        public void SetTarget(Transform target)
        {
            StopMoving();
            _target = target;
            if (_target != null)
                transform.position = Bounded(_target.position);
            if (OnCameraTargetChanged != null)
                OnCameraTargetChanged();
        }

        public void SetTarget(Transform target, float duration)
        {
            StopMoving();
            _target = target;
            _moving = StartCoroutine(Move(target, _camera.orthographicSize, duration, OnCameraTargetChanged));
        }

        public void Zoom(Transform target, float multiple, float duration)
        {
            StopMoving();
            if (target != null)
                _target = target;
            _moving = StartCoroutine(Move(_target, CalculateTargetOrthographicSize(multiple), duration, OnZoomCompleted));
        }

        private void StopMoving()
        {
            if (_moving != null)
                StopCoroutine(_moving);
            _moving = null;
        }

        private IEnumerator Move(Transform target, float orthographicSize, float duration, UnityAction onCompleted)
        {
            Vector3 from = transform.position;
            float fromSize = _camera.orthographicSize;
            for (float elapsed = 0f; elapsed < duration; elapsed += Time.deltaTime)
            {
                float t = elapsed / duration;
                if (target != null)
                    transform.position = Vector3.Lerp(from, Bounded(target.position), t);
                _camera.orthographicSize = Mathf.Lerp(fromSize, orthographicSize, t);
                yield return null;
            }
            if (target != null)
                transform.position = Bounded(target.position);
            _camera.orthographicSize = orthographicSize;
            _moving = null;
            if (onCompleted != null)
                onCompleted();
        }

        /// <summary>
        /// The camera's place over the target: its x kept within the scene's move bound, its own
        /// z kept.
        /// </summary>
        private Vector3 Bounded(Vector3 target)
        {
            CameraSetting setting = GameManager.Instance.CameraSetting;
            float x = Mathf.Clamp(target.x, setting.CameraMoveBound.Min, setting.CameraMoveBound.Max);
            return new Vector3(x, target.y, transform.position.z);
        }
    }
}
