/*
 * Fungus command that holds the flowchart until GameManager's command queue is empty and both the
 * dialog and narrative text displayers are closed. OnEnter checks this once. If anything is still
 * pending, a coroutine polls the same three conditions every frame and calls Continue when all of
 * them clear.
 */
using Fungus;
using GARRETRA.PAC;
using UnityEngine;
using UnityEngine.Events;
using com.kleberswf.lib.core;
using System.Collections;

namespace GARRETRA.PAC
{
    [CommandInfo("PointAndClick", "Wait Dialog And Narrative Completed", "Wait all dialog and narrative completed")]
    public class WaitDialogAndNarrativeCompleted : Command
    {

		public override void OnEnter ()
		{
            // With an empty queue and no panel open it continues at once.
            if(Singleton<GameManager>.Instance.CommandQueue.Count > 0 ||
                GameObject.Find("Dialog Text Displayer").GetComponent<DialogTextDisplayer>().IsOpen ||
                Singleton<NarrativeTextDisplayer>.Instance.IsOpen)
            {
                StartCoroutine(DoWait());
            }
            else
            {
                Continue();
            }


		}

        private IEnumerator DoWait()
        {
            // The dialog displayer is found by the object name "Dialog Text Displayer", so it
            // depends on that exact name in the scene. It is looked up once and reused in the
            // loop.
            var dialog = GameObject.Find("Dialog Text Displayer").GetComponent<DialogTextDisplayer>();

            while (Singleton<GameManager>.Instance.CommandQueue.Count > 0 || dialog.IsOpen ||
                Singleton<NarrativeTextDisplayer>.Instance.IsOpen)
            {
                // Waits one frame between checks.
                yield return null;
            }

            Continue();
        }

        public override Color GetButtonColor()
        {
            return new Color32(248, 165, 16, 255);
        }
    }
}
