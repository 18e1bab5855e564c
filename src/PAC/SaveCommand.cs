/*
 * Fungus command that asks the game manager to save with its flag set to true, then continues the
 * flow at once.
 */
using UnityEngine;
using Fungus;

namespace GARRETRA.PAC
{
    [CommandInfo( "PointAndClick", "Save", "Save State")]
    public class SaveCommand : Command
    {
        public override void OnEnter()
        {
            GameManager.Instance.Save(true);
            Continue();
        }

        public override Color GetButtonColor()
        {
            //R:248 G:165 B:16 A:255
            return new Color32(248, 165, 16, 255);
        }
    }
}
