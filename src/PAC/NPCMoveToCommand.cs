/*
 * Fungus command that moves an NPC along a list of transforms. OnEnter subscribes to the
 * controller's arrival event, then sets the path, the move state and, unless the default is used,
 * the speed. The arrival handler unsubscribes, resets the controller's properties and continues
 * the block when waiting. With Stage set, the final target's position is first recorded in the
 * temporary progress data, under the NPC's object name and the active scene. In the editor, the
 * selected command draws its path as gizmo lines.
 */
using Fungus;
using UnityEngine;
using com.kleberswf.lib.core;
using UnityEngine.Events;

namespace GARRETRA.PAC
{
    [CommandInfo("PointAndClick",
                 "NPCMoveTo",
                 "Move NPC to certain point")]
    public class NPCMoveToCommand : Command
    {
        public NPCMoveController _npcMoveController;
        public Transform[] _targetList;
        public SpineCharacterController.MoveState _moveState = SpineCharacterController.MoveState.Walk;
        public float _speed;
        public bool _useDefaultSpeed = true;
        public bool Stage;
        public bool _waitUntilFinished = true;

        public override void OnEnter()
        {
            if (Stage)
            {
                // This reads the last element, so Stage needs at least one target; the facing flag
                // saved is the one the NPC has before it starts moving.
                GameData.Instance.TempProgress.RecordCharacterData(_npcMoveController.gameObject.name, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, _targetList[_targetList.Length - 1].position, _npcMoveController.FaceDirectionIsRight);
            }


            // The handler is added on each run and removed in OnArriveAtDestination, so one
            // arrival cleans up its own subscription.
            _npcMoveController.OnArriveAtDestination += OnArriveAtDestination;
            _npcMoveController.SetPath(_targetList);
            _npcMoveController.SetMoveState(_moveState);
            if (!_useDefaultSpeed)
            {
                _npcMoveController.MoveSpeed = _speed;
            }

            // When not waiting, the block moves on now; the arrival handler still unsubscribes and
            // resets later but skips Continue.
            if (!_waitUntilFinished)
            {
                Continue();
            }
        }

        private void OnDestroy()
        {
            _npcMoveController = null;
            _targetList = null;
        }

        void OnArriveAtDestination()
        {
            _npcMoveController.OnArriveAtDestination -= OnArriveAtDestination;
            _npcMoveController.ResetDefaultProperty();
            if (_waitUntilFinished)
            {
                Continue();
            }
        }

        public override string GetSummary()
        {
            if (_npcMoveController == null)
            {
                return (string.Empty);
            }
            else
            {
                return (_npcMoveController.gameObject.name + ", " + _moveState.ToString());
            }
        }

        private void OnDrawGizmosSelected()
        {
            if (_targetList == null)
                return;

            Gizmos.color = Color.yellow;
            // Draws one segment per consecutive pair, so n targets give n-1 lines and a single
            // target draws nothing.
            for (int i = 0; i < _targetList.Length - 1; i++)
            {
                Gizmos.DrawLine(_targetList[i].position, _targetList[i + 1].position);
            }
        }

        public override Color GetButtonColor()
        {
            return new Color32(248, 165, 16, 255);
        }
    }
}
