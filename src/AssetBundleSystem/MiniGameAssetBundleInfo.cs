/*
 * A serializable entry for one mini-game: its ids, scene names, identifiers and online flag, with
 * one version for each of its four bundles (scene, UI, main, configuration), each starting at 1.
 */
using System;

namespace GARRETRA.AssetBundleSystem
{
    /// <summary>
    /// One mini-game's entry in the asset bundle configuration.
    /// </summary>
    [Serializable]
    public class MiniGameAssetBundleInfo
    {
        public string Id;
        public string Title;
        public string[] SceneNames;
        public string MainIdentifier;
        public string ConfigurationIdentifier;
        public bool Online;
        public int SceneAssetBundleVersion = 1;
        public int UIAssetBundleVersion = 1;
        public int MainAssetBundleVersion = 1;
        public int ConfigurationAssetBundleVersion = 1;
    }
}
