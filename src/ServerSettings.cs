/*
 * Server endpoint strings composed from Settings.ServerUrl. The const ones are fixed at compile
 * time, while the two static asset bundle locations include Application.version, so they are built
 * when the class is first used and differ for each app version.
 */
using UnityEngine;

namespace GARRETRA
{
    public class ServerSettings
    {
        public const string Version = Settings.ServerUrl + "akuanaksholeh/version_check.json";
        /// <summary>
        /// Unlike its neighbours, this is a complete address that does not start from
        /// Settings.ServerUrl.
        /// </summary>
        public const string RegisterURL = "http://portal.example/games/register";
        public const string userDataURL = Settings.ServerUrl + "akuanaksholeh/services/index.php/api/login/";
    
        public const string RedeemTokenURL = Settings.ServerUrl + "akuanaksholeh/services/index.php/api/redeem_token";
        public const string PublishedArcsURL = Settings.ServerUrl + "akuanaksholeh/services/index.php/api/published_arcs";
    
        public static string AssetBundleServerUrl =  Settings.ServerUrl + "akuanaksholeh/" + Application.version + "/AssetBundles/";
        public static string AssetBundleDictionary = Settings.ServerUrl + "akuanaksholeh/" + Application.version + "/new_asset_bundle.csv";
    
    }
}
