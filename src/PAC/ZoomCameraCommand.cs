/*
 * Fungus command that zooms the CameraController toward a target by _multiple over _duration. It
 * first records the scene, the target name and the orthographic size the zoom will reach in the
 * temporary progress data. It then subscribes to OnZoomCompleted and starts the zoom. With
 * _waitUntilFinished it continues only when the zoom completes. Otherwise it continues at once,
 * and the completion handler only unsubscribes.
 */
using Fungus;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using com.kleberswf.lib.core;

/// <summary>
/// Zoom camera.
/// Zoom in/out camera based on _multiple.
/// 
/// Input : 
/// _target (Transform)
/// _duration (float)
/// _multiple (float)
/// _waitUntilFinished (bool)
/// </summary>

namespace GARRETRA.PAC
{
    [CommandInfo("PointAndClick", "Zoom", "Zoom Camera")]
    public class ZoomCameraCommand : Command
    {
        public Transform _target;
        public float _duration;
        [Range(0f, 1f)]
        public float _multiple = 1f;
        public bool _waitUntilFinished = true;

		public override void OnEnter ()
		{
            // The recorded name comes from _target itself, not from the Spine CameraTarget chosen
            // below. An empty string is recorded when no target is set.
            Singleton<GameData>.Instance.TempProgress.RecordCameraData(SceneManager.GetActiveScene().name,
               _target != null ? _target.gameObject.name : string.Empty,
               Singleton<CameraController>.Instance.CalculateTargetOrthographicSize(_multiple));

            Transform target = _target;
            if (_target != null)
            {
                var characterController = _target.GetComponent<SpineCharacterController>();

                if (characterController != null)
                {
                    // Spine characters are zoomed to their CameraTarget; the serialized _target is
                    // kept for later runs.
                    target = characterController.CameraTarget;
                }
            }

            // Subscribing before calling Zoom means a completion raised during that call is still
            // handled. The handler removes itself, so each completion is handled once.
            Singleton<CameraController>.Instance.OnZoomCompleted += OnZoomCompleted;
            Singleton<CameraController>.Instance.Zoom(target, _multiple, _duration);

            if (!_waitUntilFinished)
            {
                Continue();
            }
		}

        private void OnDestroy()
        {
            _target = null;
        }

        private void OnZoomCompleted()
        {
            Singleton<CameraController>.Instance.OnZoomCompleted -= OnZoomCompleted;
            if (_waitUntilFinished)
            {
                Continue();
            }
        }

        public override string GetSummary()
        {
            return string.Format("Zoom to : {0}, duration : {1}", _multiple, _duration);
        }

        public override Color GetButtonColor()
        {
            return new Color32(248, 165, 16, 255);
        }
    }
}
