/*
 * Fungus command that shows a yes/no confirmation popup only when the game data's Tutorial flag is
 * false; when the flag is true it continues the flowchart at once. The popup callbacks never call
 * Continue. They switch GameManager's current block to YesBlock or NoBlock instead. After a yes, a
 * later no on the same instance does nothing.
 */
using Fungus;
using UnityEngine;
using UnityEngine.Events;
using com.kleberswf.lib.core;

namespace GARRETRA.PAC.Commands
{
    [CommandInfo("PointAndClick", "Show Tutorial Confirmation Popup", "Show Tutorial Confirmation Pop up")]
    public class ShowTutorialConfirmationPopupCommand : Command
    {
        public string YesBlock;
        public string NoBlock;
        private bool _isYes;

        public override void OnEnter()
        {
            if (!Singleton<GameData>.Instance.Tutorial)
            {
                Singleton<UIPACManager>.Instance.ShowUIConfirm(OnYes, OnNo);
            }
            else
            {
                Continue();
            }
        }

        public void OnYes()
        {
            _isYes = true;
            Singleton<GameManager>.Instance.SetCurrentBlock(YesBlock);
        }

        public void OnNo()
        {
            // _isYes is set by OnYes and never cleared, so once yes has been chosen this instance
            // ignores every later no callback.
            if (!_isYes)
            {
                Singleton<GameManager>.Instance.SetCurrentBlock(NoBlock);
            }
        }

        public override Color GetButtonColor()
        {
            return new Color32(248, 165, 16, 255);
        }
    }
}
