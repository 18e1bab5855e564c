/*
 * Marks one mission object of the main mission with the given id as complete through the game
 * manager, then continues. The summary prints the id and the object index inside quotation marks,
 * built from a verbatim string with doubled quotes.
 */
using UnityEngine;
using Fungus;

namespace GARRETRA.PAC
{
    [CommandInfo( "PointAndClick", "SetCompleteMainMission", "Set Selected Mission Object At Selected Mission Completed")]
    public class SetCompleteMainMissionCommand : Command
    {
        public int _missionObjectIndex;
        public string _missionId = string.Empty;

        public override void OnEnter()
        {
            GameManager.Instance.SetCompleteMainMission(_missionId, _missionObjectIndex);
            Continue();
        }

        public override string GetSummary()
        {
            return string.Format(@"""Main Index : {0}, Side Index : {1}""", _missionId, _missionObjectIndex);
        }

        public override Color GetButtonColor()
        {
            //R:248 G:165 B:16 A:255
            return new Color32(248, 165, 16, 255);
        }
    }
}
