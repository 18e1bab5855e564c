/*
 * Builds asset bundle paths for rooms and mini-games from their identifiers, lower-casing the
 * whole result.
 */
namespace GARRETRA
{
    /// <summary>
    /// Asset bundle names, lower case as Unity stores them.
    /// </summary>
    public static class FormatNaming
    {
        public static string PointAndClicksRoom(string mainIdentifier)
        {
            // The identifier is lowered too, so "Room1" and "room1" name the same bundle.
            return string.Format("pointandclicks/rooms/{0}", mainIdentifier).ToLower();
        }

        public static string MiniGames(string mainIdentifier)
        {
            return string.Format("minigames/{0}", mainIdentifier).ToLower();
        }

        public static string MiniGamesUI(string mainIdentifier)
        {
            return string.Format("minigames/{0}/ui", mainIdentifier).ToLower();
        }

        public static string MiniGamesScenes(string mainIdentifier)
        {
            return string.Format("minigames/{0}/scenes", mainIdentifier).ToLower();
        }

        public static string MiniGamesLevelConfigurations(string mainIdentifier, string configurationIdentifier)
        {
            // For example, ("Puzzle", "Lv1") gives minigames/puzzle/levelconfigurations/lv1.
            return string.Format("minigames/{0}/levelconfigurations/{1}", mainIdentifier, configurationIdentifier).ToLower();
        }
    }
}
