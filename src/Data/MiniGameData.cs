using GARRETRA.AssetBundleSystem;
using System;
using GARRETRA.Data.UI;
using UnityEngine;

namespace GARRETRA.Data
{
    /// <summary>
    /// Class of mini-game data.
    /// </summary>
    [Serializable]
    public class MiniGameData
    {
        #region private serialized fields
        [SerializeField]
        private string _id;
        [SerializeField]
        private string _title;
		[SerializeField]
		private string _sceneName;
        /// <summary>
        /// Lock flag, separate from IsPremium.
        /// </summary>
        [SerializeField]
        private bool _isLock;
        [SerializeField]
        private string _mainIdentifier;
        [SerializeField]
        private string _configurationIdentifier;
        [SerializeField]
        private string[] _categories;
        [SerializeField]
        private bool _isPremium;
        #endregion
        #region private fields
        /// <summary>
        /// The fields below are runtime only and not serialized, apart from _online.
        /// </summary>
        private string _mongoId;
        private string _arcId;
        private string _episodeId;
        private string _seasonTitle;
        private AssetBundleData _assetBundleNameForUI;
        private AssetBundleData _assetBundleNamesForMiniGame;
        private AssetBundleData _assetBundleNameForScenes;
        private AssetBundleData _assetBundleNameForLevelConfiguration;
        [SerializeField]
        private bool _online;
        /// <summary>
        /// A value of -1 means no arc number has been assigned.
        /// </summary>
        private int _arcNumber = -1;
        private bool _bonus;
        #endregion
        #region private serialized fields
        [SerializeField]
		private bool _show = true;
        /// <summary>
        /// Versions default to 1 and are used when the bundle names are built lazily.
        /// </summary>
        [SerializeField]
        private int _mainAssetBundleVersion = 1;
        [SerializeField]
        private int _sceneAssetBundleVersion = 1;
        [SerializeField]
        private int _UIAssetBundleVersion = 1;
        [SerializeField]
        private int _configurationAssetBundleVersion = 1;
        #endregion
        #region public field
        /// <summary>
        /// Mongo ID of Mini-Game.
        /// </summary>
        public string MongoId {
            get { return _mongoId; }
            set { _mongoId = value; }
        }

        /// <summary>
        /// Arc ID for getting arc data based on bundle configuration.
        /// </summary>
        public string ArcId {
            get { return _arcId; }
            set { _arcId = value; }
        }

        /// <summary>
        /// Episode ID for getting episode data based on bundle configuration.
        /// </summary>
        public string EpisodeId {
            get { return _episodeId; }
            set { _episodeId = value; }
        }

        /// <summary>
        /// Assigned Season Title.
        /// </summary>
        public string SeasonTitle {
            get { return _seasonTitle; }
            set { _seasonTitle = value; }
        }

        /// <summary>
        /// Arc Number.
        /// </summary>
        public int ArcNumber {
            get { return _arcNumber; }
            set { _arcNumber = value; }
        }

        /// <summary>
        /// Any categories assigned to the data as a tags.
        /// </summary>
        public string[] Categories
        {
            get { return _categories; }
            set { _categories = value; }
        }

        /// <summary>
        /// Premium Access of mini-games.
        /// </summary>
        public bool IsPremium
        {
            get { return _isPremium; }
            set { _isPremium = value; }
        }

        /// <summary>
        /// Bonus Mini-Games are used especially for Online mini-game session.
        /// </summary>
        public bool Bonus {
            get { return _bonus; }
            set { _bonus = value; }
        }

        /// <summary>
        /// Used for Online Release.
        /// </summary>
        public bool Online {
            get { return _online; }
            set { _online = value; }
        }

        /// <summary>
        /// Mini-Game Identifier in which can be used to read data and asset bundle loading.
        /// </summary>
        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Mini-Game Main Identifier which is the prefix of the data. (it can be regarded as mini-game id).
        /// </summary>
        public string MainIdentifier
        {
            get { return _mainIdentifier; }
            set { _mainIdentifier = value; }
        }

		/// <summary>
		/// Mini-Game Level Configuration Identifier.
		/// </summary>
		public string ConfigurationIdentifier
        {
            get { return _configurationIdentifier; }
            set { _configurationIdentifier = value; }
        }

        /// <summary>
        /// Mini-Game Main Asset Bundle's version.
        /// </summary>
        public int MainAssetBundleVersion
        {
            get { return _mainAssetBundleVersion; }
            set { _mainAssetBundleVersion = value; }
        }

        /// <summary>
        /// Mini-Game Scene Asset Bundle's version.
        /// </summary>
        public int SceneAssetBundleVersion
        {
            get { return _sceneAssetBundleVersion; }
            set { _sceneAssetBundleVersion = value; }
        }

        /// <summary>
        /// Mini-Game UI Asset Bundle's version.
        /// </summary>
        public int UIAssetBundleVersion
        {
            get { return _UIAssetBundleVersion; }
            set { _UIAssetBundleVersion = value; }
        }

        /// <summary>
        /// Mini-Game Level Configuration Asset Bundle's version.
        /// </summary>
        public int ConfigurationAssetBundleVersion
        {
            get { return _configurationAssetBundleVersion; }
            set { _configurationAssetBundleVersion = value; }
        }

		/// <summary>
		/// Original name of scene asset.
		/// </summary>
		public string SceneName
        {
            get { return _sceneName; }
            set { _sceneName = value; }
        }

		/// <summary>
		/// Shown to view mini game.
		/// </summary>
		public bool Show {
			get { return _show; }
			set { _show = value; }
		}

		/// <summary>
		/// Titled identifier of the mini-game.
		/// </summary>
		public string Title {
			get { return _title; }
			set { _title = value; }
		}

        /// <summary>
        /// Asset Bundle data of UI in mini-game.
        /// </summary>
        public AssetBundleData AssetBundleNameForUI {
            // Built lazily the first time the name is empty, from MainIdentifier and the current
            // version. A version or identifier changed later has no effect until the value is set
            // again.
            get {
                if (string.IsNullOrEmpty (_assetBundleNameForUI.Name)) {
                    _assetBundleNameForUI = new AssetBundleData (FormatNaming.MiniGamesUI (MainIdentifier), UIAssetBundleVersion);
                }
                return _assetBundleNameForUI;
            }
            set { _assetBundleNameForUI = value; }
        }

        /// <summary>
        /// Asset Bundle data of other objects/components (not UI related) in mini-game.
        /// </summary>
        public AssetBundleData AssetBundleNamesForMiniGame {
            get {
                // Same lazy rule as the UI bundle, using the main bundle version.
                if (string.IsNullOrEmpty (_assetBundleNamesForMiniGame.Name)) {
                    _assetBundleNamesForMiniGame = new AssetBundleData (FormatNaming.MiniGames (MainIdentifier), MainAssetBundleVersion);
                }
                return _assetBundleNamesForMiniGame;
            }
            set { _assetBundleNamesForMiniGame = value; }
        }

        /// <summary>
        /// Asset Bundle data of scene assets in mini-game.
        /// </summary>
        public AssetBundleData AssetBundleNameForScenes {
            get {
                // Same lazy rule as the UI bundle, using the scene bundle version.
                if (string.IsNullOrEmpty (_assetBundleNameForScenes.Name)) {
                    _assetBundleNameForScenes = new AssetBundleData (FormatNaming.MiniGamesScenes (MainIdentifier), SceneAssetBundleVersion);
                }
                return _assetBundleNameForScenes;
            }
            set { _assetBundleNameForScenes = value; }
        }

		/// <summary>
		/// Asset Bundle data of designer's level in mini-game.
		/// </summary>
		public AssetBundleData AssetBundleNameForLevelConfiguration {
			get {
				// Built from both identifiers. Once built it is not rebuilt if
				// ConfigurationIdentifier changes.
				if (string.IsNullOrEmpty (_assetBundleNameForLevelConfiguration.Name)) {
                    _assetBundleNameForLevelConfiguration = new AssetBundleData(
                        FormatNaming.MiniGamesLevelConfigurations (MainIdentifier, ConfigurationIdentifier),
                        ConfigurationAssetBundleVersion
                    );
				}
				return _assetBundleNameForLevelConfiguration;
			}
			set { _assetBundleNameForLevelConfiguration = value; }
		}

        /// <summary>
        /// Getter and Setter of IsLock (for current editor usage only) 
        /// </summary>
        public bool IsLock
        {
            get { return _isLock; }
            set { _isLock = value; }
        }
        #endregion
        #region public constructors
        /// <summary>
        /// Default constructor of Mini-Game Data.
        /// </summary>
        public MiniGameData() {
        }

        /// <summary>
        /// Constructor of Mini -Game Data based on Asset Bundle Information defined on asset bundle configuration.
        /// </summary>
        /// <param name="bundleInfo">Asset Bundle Information.</param>
        public MiniGameData(MiniGameAssetBundleInfo bundleInfo) {
            // bundleInfo.SceneNames must contain at least one entry. Only the first one is kept.
            Id = bundleInfo.Id;
            Title = bundleInfo.Title;
            SceneName = bundleInfo.SceneNames[0];
            // The bundle names are set eagerly from bundleInfo, so the lazy getters never use this
            // object's version fields.
            AssetBundleNameForScenes = new AssetBundleData(FormatNaming.MiniGamesScenes(bundleInfo.MainIdentifier), bundleInfo.SceneAssetBundleVersion);
            AssetBundleNameForUI = new AssetBundleData(FormatNaming.MiniGamesUI(bundleInfo.MainIdentifier), bundleInfo.UIAssetBundleVersion);
            AssetBundleNamesForMiniGame = new AssetBundleData(FormatNaming.MiniGames(bundleInfo.MainIdentifier), bundleInfo.MainAssetBundleVersion);
            // MainIdentifier is copied so that lazy getters and lookups can use it.
            MainIdentifier = bundleInfo.MainIdentifier;
            ConfigurationIdentifier = bundleInfo.ConfigurationIdentifier;
            Online = bundleInfo.Online;
            // With no configuration identifier, the level-config bundle stays unset and is built
            // lazily on first read.
            if (!string.IsNullOrEmpty(bundleInfo.ConfigurationIdentifier))
                AssetBundleNameForLevelConfiguration = new AssetBundleData(FormatNaming.MiniGamesLevelConfigurations(bundleInfo.MainIdentifier, bundleInfo.ConfigurationIdentifier),
                                                                           bundleInfo.ConfigurationAssetBundleVersion);
        }
        #endregion
    }
}
