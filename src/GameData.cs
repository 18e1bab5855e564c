using com.kleberswf.lib.core;

namespace GARRETRA
{
    /// <summary>
    /// State shared by every scene for the length of a session.
    /// </summary>
    public class GameData : Singleton<GameData>
    {
        public bool AutoDialog { get; set; }

        /// <summary>
        /// Scene the loading screen goes to when a scene asks for its main panel; empty means the
        /// active scene.
        /// </summary>
        public string NextSceneLoaded { get; set; }

        public SceneType CurrentSceneType { get; set; }
    }
}
