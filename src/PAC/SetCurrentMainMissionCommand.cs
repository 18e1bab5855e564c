/*
 * Makes the main mission with the given id the current one through the game manager, then
 * continues at once. The summary is simply the id itself.
 */
using UnityEngine;
using Fungus;

namespace GARRETRA.PAC
{
    [CommandInfo( "PointAndClick", "SetCurrentMainMission", "Set Selected Index As Current Mission")]
    public class SetCurrentMainMissionCommand : Command
    {
        public string _missionId;

        public override void OnEnter()
        {
            GameManager.Instance.SetCurrentMission(_missionId);
            Continue();
        }

        public override string GetSummary()
        {
            return _missionId;
        }

        public override Color GetButtonColor()
        {
            //R:248 G:165 B:16 A:255
            return new Color32(248, 165, 16, 255);
        }
    }
}
