/*
 * Fungus command that marks the episode complete through the game manager and continues the flow
 * at once.
 */
using UnityEngine;
using Fungus;

namespace GARRETRA.PAC
{
    [CommandInfo( "PointAndClick", "SetCompleteEpisode", "Set This Episode Complete")]
    public class SetCompleteEpisodeCommand : Command
    {
        public override void OnEnter()
        {
            GameManager.Instance.SetEpisodeComplete();
            Continue();
        }

        public override Color GetButtonColor()
        {
            //R:248 G:165 B:16 A:255
            return new Color32(248, 165, 16, 255);
        }
    }
}
