/*
 * Fungus command that asks GameManager to show the suspend popup and passes OnConfirm as the
 * callback. It then halts the block, which continues only when that callback runs. If it never
 * runs, the block stays on this command.
 */
using Fungus;
using GARRETRA.Data;
using com.kleberswf.lib.core;
using UnityEngine;

namespace GARRETRA.PAC
{
    [CommandInfo("PointAndClick", "Show Suspend Popup", "Force Pause things", 0)]
    public class ShowSuspendPopupCommand : Command
    {
        public override void OnEnter()
        {
            Singleton<GameManager>.Instance.ShowSuspendPopup(OnConfirm);
        }

        private void OnDestroy()
        {
        }

        public override Color GetButtonColor()
        {
            return new Color32(248, 165, 16, 255);
        }

        public override string GetSummary()
        {
            return "Force Pause things using popup";
        }

        private void OnConfirm()
        {
            Continue();
        }
    }
}
