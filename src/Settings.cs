/*
 * Application-wide settings: server and content base addresses, an id and a key string,
 * announcement image addresses, numeric targets and two feature flags.
 */
namespace GARRETRA
{
    public class Settings
    {
        public const string ServerUrl = "http://203.0.113.10/";
        public const string AssetBundleHostUrl = "http://203.0.113.10/";
        public const string GameId = "1";
        public const string Key = "YOUR_API_KEY";
    
        public const string AssetBundleBaseUrlFile = "http://game.example/GameServer/settings.json";
        public const string AssetBundleBaseUrlKey = "asset_bundle_url_android";
    
        public const string VersionUrl = "http://game.example/akuanaksholeh/version_check.json";
    
        /// <summary>
        /// Declared static rather than const, so it can be replaced at runtime, whereas the const
        /// values around it are copied into calling code at compile time.
        /// </summary>
        public static string AssetBundleUrl = "http://game.example/akuanaksholeh/1.1.3/AssetBundles/";
        
        public const string ComicIconBaseUrl = "http://game.example/akuanaksholeh/1.1.3/comics/";
    
        public const string ParentAppBaseUrl = "http://game.example/akuanaksholeh/1.1.3/parent-apps/";

        public const string PengumumanImageUrl = "http://game.example/akuanaksholeh/1.1.3/announcement-center/pengumuman.png";
        public const string HotPromoImageUrl = "http://game.example/akuanaksholeh/1.1.3/announcement-center/hot_promo.png";
        public const string PendampingAnakSholehImageUrl = "http://game.example/akuanaksholeh/1.1.3/announcement-center/pendamping_anak_sholeh.png";
        public const string UpdateImageUrl = "http://game.example/akuanaksholeh/1.1.3/announcement-center/update.png";
    
        public const int TargetWidth = 1280;
        public const int LowTargetWidth = 800;
        
        /// <summary>
        /// These static fields start false and are not const, so code elsewhere can switch the
        /// features on at runtime.
        /// </summary>
        public static bool ActiveDownloadBackgroundEpisode;
        public static bool ActiveOneDayOneEpisode;
        public const int TargetRAM = 1024;
    }
}
