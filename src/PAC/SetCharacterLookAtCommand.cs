/*
 * Turns a Spine character to face right or left. When Stage is set, it also records the
 * character's name, the active scene, its position and its facing in the temporary progress data,
 * then continues.
 */
using UnityEngine;
using Com.Kleberswf.Lib.Core;
using Fungus;
using UnityEngine.SceneManagement;

namespace GARRETRA.PAC
{
    [CommandInfo( "PointAndClick", "SetCharacterLookAt", "Set Face Direction Of Character")]
    public class SetCharacterLookAtCommand : Command
    {
        public SpineCharacterController _characterSpineMoveController;
        public bool _lookAtRight;
        public bool Stage;

        public override void OnEnter()
        {
            _characterSpineMoveController.LookAt(_lookAtRight);

            if (Stage)
            {
                // FaceDirectionIsRight is read after LookAt, so the stored facing is whatever the
                // controller reports once it has turned.
                GameData.Instance.TempProgress.RecordCharacterData(
                    _characterSpineMoveController.gameObject.name,
                    SceneManager.GetActiveScene().name,
                    _characterSpineMoveController.transform.position,
                    _characterSpineMoveController.FaceDirectionIsRight);
            }

            Continue();
        }

        void OnDestroy()
        {
            _characterSpineMoveController = null;
        }

        public override string GetSummary()
        {
            if (_characterSpineMoveController == null)
                return string.Format("No Name Look At : {0}", _lookAtRight);

            return string.Format("{0} Look At : {1}", _characterSpineMoveController.gameObject.name, _lookAtRight);
        }

        public override Color GetButtonColor()
        {
            //R:248 G:165 B:16 A:255
            return new Color32(248, 165, 16, 255);
        }
    }
}
