using com.kleberswf.lib.core;
using GARRETRA.Data;
using UnityEngine;

namespace GARRETRA
{
    /// <summary>
    /// The game's content: mini-games, the comic quiz and what they load.
    /// </summary>
    public class ContentDataManager : Singleton<ContentDataManager>
    {
        [SerializeField] private MiniGameData _quiz;

        /// <summary>
        /// The quiz played after a comic; it gives no energi kebaikan.
        /// </summary>
        public MiniGameData Quiz { get { return _quiz; } }

        public AsyncOperation UnloadUnusedResources()
        {
            return Resources.UnloadUnusedAssets();
        }
    }
}
