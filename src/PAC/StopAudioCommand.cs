/*
 * Fungus command that stops a sound started elsewhere. It finds the block named BlockName on
 * GameManager's flowchart and searches its commands for the one whose itemId equals CommandId. If
 * that command is a PlayAudioCommand, AudioManager stops its audio. The flowchart continues
 * whether or not a match was found.
 */
using Fungus;
using GARRETRA.PAC;
using UnityEngine;
using UnityEngine.Events;
using com.kleberswf.lib.core;

namespace GARRETRA.PAC
{
    [CommandInfo("PointAndClick", "Stop Audio", "Stop Audio For Point And Click")]
    public class StopAudioCommand : Command
    {
        public string BlockName;
        public int CommandId;

		public override void OnEnter ()
		{
            Block block = Singleton<GameManager>.Instance.Flowchart.FindBlock(BlockName);

            Command command = null;
            // The search stops at the first command with a matching itemId.
            for (int i = 0; i < block.commandList.Count; i++)
            {
                if (block.commandList[i].itemId == CommandId)
                {
                    command = block.commandList[i];
                    break;
                }
            }

            if (command != null && command is PlayAudioCommand)
            {
                PlayAudioCommand playAudioCommand = (PlayAudioCommand)command;
                Singleton<AudioManager>.Instance.StopSFX(playAudioCommand._audio);
            }

            Continue();
		}

		public override string GetSummary()
		{
			return string.Format ("Stop : At \"{0}\", \"{1}\"", BlockName, CommandId);
		}

        public override Color GetButtonColor()
        {
            return new Color32(248, 165, 16, 255);
        }
	}
}
