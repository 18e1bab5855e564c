/*
 * Points the shared camera controller at a transform, either at once or animated over a duration.
 * It records the scene, the target's name and the camera's orthographic size in the temporary
 * progress data. A target carrying a Spine character is replaced by that character's camera
 * target. With _waitUntilFinished, the flow resumes from the controller's target-changed event;
 * otherwise it resumes at once.
 */
using Fungus;
using UnityEngine;
using Com.Kleberswf.Lib.Core;
using UnityEngine.SceneManagement;

namespace GARRETRA.PAC
{
    [CommandInfo( "PointAndClick", "SetTargetCamera", "Set Camera Target")]
    public class SetTargetCameraCommand : Command
    {

        public Transform _cameraTarget;
        public bool _animating;

        CameraController _cameraController;

        public float _duration = 2f;
        public bool _waitUntilFinished = true;

        public override void OnEnter()
        {
            // The controller is looked up once and reused on later runs.
            if (_cameraController == null)
                _cameraController = CameraController.Instance;

            // Subscribed on every entry and removed in the handler, so each run adds one handler
            // that removes itself on the first event.
            _cameraController.OnCameraTargetChanged += OnCameraTargetChanged;

            // Recorded before the move, so the stored size is the one current at entry. A missing
            // target is stored as an empty name.
            GameData.Instance.TempProgress.RecordCameraData(SceneManager.GetActiveScene().name,
                _cameraTarget == null ? string.Empty : _cameraTarget.gameObject.name,
                CameraController.Instance.Camera.orthographicSize);

            Transform target = _cameraTarget;
            if (_cameraTarget != null)
            {
                // cek kalau target adalah character
                SpineCharacterController character = _cameraTarget.GetComponent<SpineCharacterController>();
                if (character != null)
                {
                    // A character is followed through its own camera target transform; the
                    // field itself is kept for later runs.
                    target = character.CameraTarget;
                }
            }

            if (_animating)
                _cameraController.SetTarget(target, _duration);
            else
                _cameraController.SetTarget(target);

            if (!_waitUntilFinished)
            {
                Continue();
            }
        }

        void OnDestroy()
        {
            _cameraTarget = null;
        }

        /// <summary>
        /// Unsubscribes first even when not waiting, so later target changes no longer reach this
        /// command.
        /// </summary>
        void OnCameraTargetChanged()
        {
            _cameraController.OnCameraTargetChanged -= OnCameraTargetChanged;

            if (_waitUntilFinished)
            {
                Continue();
            }
        }


        public override string GetSummary()
        {
            // The summary shows the zero vector when no target is set.
            if (_cameraTarget == null)
                return Vector3.zero.ToString();

            return _cameraTarget.position.ToString();
        }

        public override Color GetButtonColor()
        {
            //R:248 G:165 B:16 A:255
            return new Color32(248, 165, 16, 255);
        }
    }
}
