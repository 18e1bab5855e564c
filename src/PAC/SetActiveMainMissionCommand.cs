/*
 * Fungus command that sets the active state of one mission object inside the main mission named by
 * id. It passes the id, the object index and the flag to the game manager, then continues at once.
 */
using UnityEngine;
using Com.Kleberswf.Lib.Core;
using Fungus;

namespace GARRETRA.PAC
{
    [CommandInfo( "PointAndClick", "SetActiveMainMission", "Set Active Main Mission At Specific Index")]
    public class SetActiveMainMissionCommand : Command
    {
        public int _missionObjectIndex;
        public string _missionId = string.Empty;
        public bool _active = true;

        public override void OnEnter()
        {
            GameManager.Instance.SetActiveMainMission(_missionId, _missionObjectIndex, _active);
            Continue();
        }

        public override string GetSummary()
        {
            // The verbatim string doubles its quotes, so the summary text itself is wrapped in
            // quotation marks.
            return string.Format(@"""Main Index : {0}, Side Index : {1}""", _missionId, _missionObjectIndex);
        }

        public override Color GetButtonColor()
        {
            //R:248 G:165 B:16 A:255
            return new Color32(248, 165, 16, 255);
        }
    }
}
