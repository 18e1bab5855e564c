/*
 * Assigns the on-click action of a main mission object, a side mission object or a door. The game
 * manager call is chosen by Type, and the flow continues once the call is made.
 */
using UnityEngine;
using Com.Kleberswf.Lib.Core;
using Fungus;


namespace GARRETRA.PAC
{
    [CommandInfo( "PointAndClick", "SetObjectOnClickedAction", "Command that set action of object on clicked")]
    public class SetObjectOnClickedActionCommand : Command
    {
        public ObjectType Type = ObjectType.MainMission;
        public string MissionId;
        public int MainMissionObjectIndex = 0;
        public int SideMissionObjectIndex = 0;
        public int DoorIndex = 0;

        public override void OnEnter()
        {
            // Only the fields for the chosen type are passed on; for example, Door sends DoorIndex
            // and ignores the mission id and indexes. A value outside the three cases calls
            // nothing but still continues.
            switch (Type)
            {

                case ObjectType.MainMission:
                    GameManager.Instance.SetMainMissionObjectOnClickedAction(MissionId, MainMissionObjectIndex);
                    break;
                case ObjectType.SideMission:
                    GameManager.Instance.SetSideMissionObjectOnClickedAction(SideMissionObjectIndex);
                    break;
                case ObjectType.Door:
                    GameManager.Instance.SetDoorObjectOnClickedAction(DoorIndex);
                    break;
            }
            Continue();
        }

        public override string GetSummary()
        {
            return string.Format(Type.ToString());
        }

        public override Color GetButtonColor()
        {
            //R:248 G:165 B:16 A:255
            return new Color32(248, 165, 16, 255);
        }

        /// <summary>
        /// Unity serializes the chosen value by its number, 0 to 2, as set here.
        /// </summary>
        public enum ObjectType
        {
            MainMission = 0,
            SideMission = 1,
            Door = 2
        }
    }
}
