/*
 * Chooses the block a scene should run, either in the current scene through the game manager or
 * for another named scene through the temporary progress data.
 */
using UnityEngine;
using Fungus;
using GARRETRA.Data;
using UnityEngine.SceneManagement;

namespace GARRETRA.PAC
{
    [CommandInfo( "PointAndClick", "SetCurrentBlock", "Set current block in any scene")]
    public class SetCurrentBlockCommand : Command
    {

        public string _scene;
        public string _block;
        public bool _executeNow;
        public bool _currentScene = true;

        public override void OnEnter()
        {
            if (_currentScene)
            {
                GameManager.Instance.SetCurrentBlock(_block, _executeNow);
                Continue();
            }
            else
            {
                // For another scene the choice is only recorded. With _executeNow, that scene is
                // loaded in place of continuing this flow; otherwise the flow continues.
                GameData.Instance.TempProgress.RecordCurrentBlockData(_scene, _block);

                if (_executeNow)
                    SceneManager.LoadScene(_scene);
                else
                    Continue();
            }
        }

        public override string GetSummary()
        {
            return string.Format("Scene : {0}, block {1} {2}", _currentScene ? "current" : _scene, _block, _executeNow ? "now" : "later");
        }

        public override Color GetButtonColor()
        {
            //R:248 G:165 B:16 A:255
            return new Color32(248, 165, 16, 255);
        }
    }
}
