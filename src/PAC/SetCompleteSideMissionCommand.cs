/*
 * Marks the side mission at a given index as complete through the game manager and continues at
 * once; the summary is just the index as text.
 */
using UnityEngine;
using Fungus;

namespace GARRETRA.PAC
{
    [CommandInfo( "PointAndClick", "SetCompleteSideMission", "Set Selected Side Mission Complete")]
    public class SetCompleteSideMissionCommand : Command
    {
        public int _index;

        public override void OnEnter()
        {
            GameManager.Instance.SetCompleteSideMission(_index);
            Continue();
        }

        public override string GetSummary()
        {
            return _index.ToString();
        }

        public override Color GetButtonColor()
        {
            //R:248 G:165 B:16 A:255
            return new Color32(248, 165, 16, 255);
        }
    }
}
