/*
 * Fungus command that moves the PlayerController singleton, either by its own path finding toward
 * the first target or along the given transform list. OnEnter enables the player's trigger,
 * subscribes to arrival, sets the move state and optional speed, and may record the last target as
 * the player's stored position. It then starts the move. On arrival the handler unsubscribes,
 * restores the default trigger state and properties, and continues if waiting.
 */
using Fungus;
using UnityEngine;
using com.kleberswf.lib.core;
using UnityEngine.Events;

namespace GARRETRA.PAC
{
    [CommandInfo("PointAndClick",
                 "PlayerMoveTo",
                 "Move Player From Current Point To Target Point")]
    public class PlayerMoveToCommand : Command
    {
        public Transform[] _targetList;
        public SpineCharacterController.MoveState _moveState = SpineCharacterController.MoveState.Walk;
        public float _speed;
        public bool _useDefaultSpeed = true;
        public bool Stage;
        public bool _autoFinding = true;
        public bool _waitUntilFinished = true;

        public override void OnEnter()
        {
            // Enabled for the scripted move; the arrival handler sets the trigger back to its
            // default state.
            PlayerController.Instance.SetEnableTrigger(true);
            PlayerController.Instance.OnArriveAtDestination += OnArriveAtDestination;
            PlayerController.Instance.SetMoveState(_moveState);
            if (!_useDefaultSpeed)
            {
                PlayerController.Instance.MoveSpeed = _speed;
            }
            
            if (Stage)
            {
                // Reads the last element, so Stage needs at least one target; the facing flag
                // saved is the one the player has before moving.
                GameData.Instance.TempProgress.RecordCharacterData(PlayerController.Instance.gameObject.name, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, _targetList[_targetList.Length - 1].position, PlayerController.Instance.FaceDirectionIsRight);
            }
            
            // Auto finding uses only _targetList[0]. The player first faces from its own position
            // toward that target and clears any clicked target before FindingPath runs.
            if (_autoFinding)
            {
                Vector3 _temp = _targetList[0].position - PlayerController.Instance.transform.position;
                PlayerController.Instance.SetDirection(_temp);
                PlayerController.Instance.SetClickedTarget(null);
                PlayerController.Instance.FindingPath(_targetList[0].position);
            }
            else
            {
                // Manual mode hands the whole transform list to the player controller as its path.
                PlayerController.Instance.SetPathFindingListManually(_targetList);
            }

            // When not waiting, the arrival handler still does its cleanup later but skips
            // Continue.
            if (!_waitUntilFinished)
            {
                Continue();
            }
        }

        private void OnDestroy()
        {
            _targetList = null;
        }

        void OnArriveAtDestination()
        {
            PlayerController.Instance.OnArriveAtDestination -= OnArriveAtDestination;
            PlayerController.Instance.SetDefaultTriggerActive();
            PlayerController.Instance.ResetDefaultProperty();
            
            if (_waitUntilFinished)
            {
                Continue();
            }
        }

        public override string GetSummary()
        {
            return "Autofinding \"" + _autoFinding.ToString() + "\", " + _moveState.ToString();
        }

        public override Color GetButtonColor()
        {
            return new Color32(248, 165, 16, 255);
        }

        /// <summary>
        /// OnDrawGizmos draws whether or not the command is selected, unlike the NPC command's
        /// OnDrawGizmosSelected; n targets give n-1 segments.
        /// </summary>
        private void OnDrawGizmos()
        {
            if (_targetList == null)
                return;

            Gizmos.color = Color.yellow;
            for (int i = 0; i < _targetList.Length - 1; i++)
            {
                Gizmos.DrawLine(_targetList[i].position, _targetList[i + 1].position);
            }
        }
    }
}
