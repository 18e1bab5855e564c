/*
 * Turns player actions on or off through the game manager and continues at once; the summary is
 * the flag as text.
 */
using UnityEngine;
using Com.Kleberswf.Lib.Core;
using Fungus;

namespace GARRETRA.PAC
{
    [CommandInfo( "PointAndClick", "SetEnablePlayerAction", "Set Enable Player Action")]
    public class SetEnablePlayerActionCommand : Command
    {
        public bool _status = true;

        public override void OnEnter()
        {
            GameManager.Instance.SetEnablePlayerAction(_status);
            Continue();
        }

        public override string GetSummary()
        {
            return _status.ToString();
        }

        public override Color GetButtonColor()
        {
            //R:248 G:165 B:16 A:255
            return new Color32(248, 165, 16, 255);
        }
    }
}
