/*
 * Fungus command that turns the door at a chosen index on or off through the game manager and then
 * continues at once. Its summary shows the index and the requested state.
 */
using UnityEngine;
using Com.Kleberswf.Lib.Core;
using Fungus;


namespace GARRETRA.PAC
{
    [CommandInfo( "PointAndClick", "SetActiveDoor", "Set Active Door At Specific Index")]
    public class SetActiveDoorCommand : Command
    {
        public int _index;
        public bool _active = true;

        public override void OnEnter()
        {
            GameManager.Instance.SetActiveDoor(_index, _active);
            Continue();
        }


        public override string GetSummary()
        {
            return string.Format("Set Door At Index : {0}, To : {1}", _index, _active);
        }

        public override Color GetButtonColor()
        {
            //R:248 G:165 B:16 A:255
            return new Color32(248, 165, 16, 255);
        }
    }
}
