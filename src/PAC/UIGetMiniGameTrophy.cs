/*
 * Writes a minigame title into a UI Text as rich text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.PAC
{
    public class UIGetMiniGameTrophy : MonoBehaviour
    {
        [SerializeField] private Text _miniGameTitle;

        private void OnDestroy()
        {
            _miniGameTitle = null;
        }

        public void InitView(string miniGameTitle)
        {
            // A title of "Catch" becomes "Minigame <size=55>Catch</size>", which enlarges only the
            // title.
            _miniGameTitle.text = "Minigame <size=55>" + miniGameTitle + "</size>";
        }
    }
}
