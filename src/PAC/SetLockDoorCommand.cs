/*
 * Sets the lock state of the door at a given index through the game manager, then continues. Index
 * 0 and unlocked are the defaults, and the summary reads as index and state.
 */
using UnityEngine;
using Com.Kleberswf.Lib.Core;
using Fungus;


namespace GARRETRA.PAC
{
    [CommandInfo( "PointAndClick", "SetLockDoor", "Set Lock Door State At Specific Index")]
    public class SetLockDoorCommand : Command
    {
        public int _index = 0;
        public bool _lockState = false;

        public override void OnEnter()
        {
            GameManager.Instance.SetLockDoor(_index, _lockState);
            Continue();
        }

        public override string GetSummary()
        {
            return string.Format("{0} : {1}", _index, _lockState);
        }

        public override Color GetButtonColor()
        {
            //R:248 G:165 B:16 A:255
            return new Color32(248, 165, 16, 255);
        }
    }
}
