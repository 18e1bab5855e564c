/*
 * Holds two fixed string keys so every caller names the same stored records identically.
 */
using com.kleberswf.lib.core;

namespace GARRETRA
{
    public class SerializationDataDictionary
    {
        public const string LastLoadedGame = "last_loaded_game";
        public const string PlayerDataList = "player_data_list";
    }
}
