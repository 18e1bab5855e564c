/*
 * Fungus command that sets the active state of the side mission at a given index through the game
 * manager, then continues at once.
 */
using UnityEngine;
using Fungus;


namespace GARRETRA.PAC
{
    [CommandInfo( "PointAndClick", "SetActiveSideMission", "Set Active Side Mission At Specific Index")]
    public class SetActiveSideMissionCommand : Command
    {
        public int _index;
        public bool _active = true;

        public override void OnEnter()
        {
            GameManager.Instance.SetActiveSideMission(_index, _active);
            Continue();
        }


        public override string GetSummary()
        {
            return string.Format("Set Door At Index : {0}, To : {1}", _index, _active);
        }

        public override Color GetButtonColor()
        {
            return new Color32(248, 165, 16, 255);
        }
    }
}
