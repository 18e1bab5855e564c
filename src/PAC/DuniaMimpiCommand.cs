/*
 * Fungus flowchart command that calls ChangeWorldMode on the GameManager singleton and then
 * continues the block as soon as that call returns.
 */
using com.kleberswf.lib.core;
using Fungus;
using UnityEngine;

namespace GARRETRA.PAC { 
    [CommandInfo("PointAndClick",
                "Dunia Mimpi",
                "Enter or Exist from Dunia Mimpi")]
    public class DuniaMimpiCommand : Command
    {
        public DuniaMimpiCommand()
        {
        }

        public override void OnEnter()
        {
            Singleton<GameManager>.Instance.ChangeWorldMode();
            Continue();
        }

        public override Color GetButtonColor()
        {
            return new Color32(248, 165, 16, 255);
        }
    }
}
