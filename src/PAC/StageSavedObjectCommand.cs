/*
 * Fungus command that passes its Index to GameManager.StageSavedObject and continues at once. The
 * editor summary finds the scene's GameManager and shows the name of the object stored at that
 * index in SavedObjects. It shows an empty string when there is no manager, no entries or no
 * object.
 */
using Fungus;
using GARRETRA.PAC;
using UnityEngine;
using UnityEngine.Events;
using com.kleberswf.lib.core;

namespace GARRETRA.PAC
{
    [CommandInfo("PointAndClick", "Stage Saved Object", "Stage Saved Object")]
    public class StageSavedObjectCommand : Command
    {
        public int Index;

        public override void OnEnter()
        { 
            Singleton<GameManager>.Instance.StageSavedObject(Index);
            Continue();
        }

        public override Color GetButtonColor()
        {
            return new Color32(248, 165, 16, 255);
        }

        public override string GetSummary()
        {
            GameManager gameManager = FindObjectOfType<GameManager>();
            if (gameManager == null || gameManager.SavedObjects.Length == 0 || gameManager.SavedObjects[Index].Object == null)
            {
                return string.Empty;
            }

            return gameManager.SavedObjects[Index].Object.name;
        }
    }
}
