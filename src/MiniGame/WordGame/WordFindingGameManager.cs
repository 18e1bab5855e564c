using UnityEngine;

namespace GARRETRA.MiniGame.WordGame
{
    /// <summary>
    /// The word-finding game's manager as its parts call it; the game itself (its grid and the
    /// words being selected) is not in the first commit.
    /// </summary>
    public class WordFindingGameManager : MonoBehaviour
    {
        private static WordFindingGameManager _instance;
        public static WordFindingGameManager Instance { get { return _instance; } }

        private void Awake()
        {
            _instance = this;
        }

        private void OnDestroy()
        {
            if (_instance == this)
                _instance = null;
        }

        /// <summary>
        /// Ends the current selection and evaluates it; without the game there is no selection to
        /// end.
        /// </summary>
        public void ForceEvaluate()
        {
        }
    }
}
