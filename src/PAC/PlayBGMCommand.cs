/*
 * Fungus command that passes Title to GameManager.PlayBGM and continues the block immediately; the
 * summary shows the title in quotes.
 */
using Fungus;
using UnityEngine;
using com.kleberswf.lib.core;

namespace GARRETRA.PAC
{
    [CommandInfo("PointAndClick",
                 "Play BGM",
                 "Play a BGM")]
    public class PlayBGMCommand : Command
    {
        /// <summary>
        /// Passed to GameManager as given; nothing here checks the value.
        /// </summary>
        public string Title;

        public PlayBGMCommand()
        {     
        }

        public override void OnEnter()
        {
            GameManager.Instance.PlayBGM(Title);
            Continue();
        }    

        public override string GetSummary()
        {
            return string.Format("Play : \"{0}\"", Title);
        }

        public override Color GetButtonColor()
        {
            return new Color32(248, 165, 16, 255);
        }
    }
}
