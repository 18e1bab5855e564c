/*
 * Central table of asset locations: constants for fixed UI prefabs, result screens and template
 * prefabs, plus small builders that insert an identifier into a fixed pattern such as
 * "Characters/{id}/Icon". Two path styles sit side by side: short, extension-less paths, and full
 * project paths that start with "Assets/" and end in a file extension. Each value therefore only
 * works with a loader that expects its style. Nothing here checks that an asset exists, so a wrong
 * identifier yields a well-formed path to nothing.
 */
namespace GARRETRA
{
    public static class ResourcePaths
    {
        public const string PACExtendableGameObjectData = "P&C/Data/ExtendableGameObjectData";

        #region Mini Game
        /// <summary>
        /// The result screens come as a generic one plus one per star count from zero to three, so
        /// a caller choosing by star count must map 0–3 onto these four constants itself.
        /// </summary>
        public const string UIResultPath = "MiniGames/Star Score Result";
        public const string UIResultNoStarPath = "MiniGames/Star Score Result 0 Star";
        public const string UIResultOneStarPath = "MiniGames/Star Score Result 1 Star";
        public const string UIResultTwoStarPath = "MiniGames/Star Score Result 2 Star";
        public const string UIResultThreeStarPath = "MiniGames/Star Score Result 3 Star";
        public const string UICountDownPath = "MiniGames/Count Down";
        #endregion

        #region P&C Related
        /// <summary>
        /// Inserts the identifier as a folder, e.g. "intro" gives "P&amp;C/intro/icon";
        /// string.Format turns a null identifier into an empty segment, giving "P&amp;C//icon".
        /// </summary>
        public static string ArcIconPath(string mainIdentifier)
        {
            return string.Format("P&C/{0}/icon", mainIdentifier);
        }
    
        /// <summary>
        /// Same pattern as ArcIconPath with "title_screen" as the last segment, so an arc's icon
        /// and title screen always sit in the same folder.
        /// </summary>
        public static string ArcTitleScreenPath(string mainIdentifier)
        {
            return string.Format("P&C/{0}/title_screen", mainIdentifier);
        }
        #endregion

        #region P&C Room References

        #region Resources (Static)
        /// <summary>
        /// These are full project paths with ".prefab" extensions, unlike the short UI paths, so
        /// they must go to a loader that takes complete asset paths, and moving or renaming a
        /// prefab breaks the lookup.
        /// </summary>
        public const string NotificationBalloonPath = "Assets/_AssetBundles/P&C/Commons/Prefabs/Notification Object.prefab";
        public const string TriviumPath = "Assets/_AssetBundles/P&C/Commons/Prefabs/Trivium Object.prefab";
        public const string SparklePath = "Assets/_AssetBundles/P&C/Commons/Prefabs/Sparkle Balloon Popup.prefab";
        public const string DoorBallonPath = "Assets/_AssetBundles/P&C/Commons/Prefabs/Door Balloon Popup.prefab";
        public const string ToyBoxPath = "Assets/_AssetBundles/P&C/Commons/Prefabs/Toy Box.prefab";
        public const string MultiSpineCharacterAssetPath = "Assets/_AssetBundles/P&C/Commons/Prefabs/Multi Spine Character.prefab";
        public const string PlayerPath = "Assets/_Prefabs/P&C/Player Template.prefab";
        public const string NPCPath = "Assets/_Prefabs/P&C/NPC Template.prefab";
        public const string StaticObjectPath = "Assets/_AssetBundles/P&C/Commons/Prefabs/Static Object.prefab";
        /// <summary>
        /// Unlike its neighbours this has no "Assets/" prefix and no extension, so it is in the
        /// short style and needs the other kind of loader.
        /// </summary>
        public const string KartuKebaikanEffect = "P&C/Kartu Kebaikan Effect";
        public const string ArrowMarker = "Assets/_Prefabs/P&C/Arrow Marker.prefab";
        public const string DecorationObjectPath = "Assets/_Prefabs/P&C/Decoration Object New.prefab";
        public const string MoveHereObjectPath = "Assets/_Prefabs/P&C/Move Here Object.prefab";
        public const string TabObjectHandlerPath = "Assets/_Prefabs/P&C/Tap Object Handler.prefab";
        #endregion

        #region Asset Bundle (Dynamic)
        /// <summary>
        /// Fixed fallbacks for one item each; the file ones keep the "Assets/_AssetBundles/" prefix
        /// and a ".png" or ".txt" extension, whereas KartuKebaikanIconPath and the other builders
        /// return short extension-less paths, so a default and a built path are not interchangeable
        /// strings.
        /// </summary>
        public const string DefaultKartuKebaikanIconPath =
            "Assets/_AssetBundles/KartuKebaikans/AnakSholeh/icon.png";

        public const string DefaultKartuKebaikanExplanationPath =
            "Assets/_AssetBundles/KartuKebaikans/AnakSholeh/EXPLANATION.txt";

        public const string DefaultIslamicEncyclopediaExplanationPath =
            "Assets/_AssetBundles/IslamicEncyclopedias/01-Wudhu/EXPLANATION.txt";

        /// <summary>
        /// Unlike the other defaults these are in the short style: DefaultCharacterExplanationPath
        /// equals CharacterExplanationPath("Gota") and DefaultCharacterIcon2Path equals
        /// CharacterIcon2Path("Gota").
        /// </summary>
        public const string DefaultCharacterExplanationPath =
            "Characters/Gota/EXPLANATION";

        public const string DefaultCharacterIcon2Path =
            "Characters/Gota/Icon 2";

        public const string DefaultTriviumIconPath =
            "Assets/_AssetBundles/Trivia/01-Mabit/icon.png";

        public const string DefaultTriviumExplanationPath =
            "Assets/_AssetBundles/Trivia/01-Mabit/EXPLANATION.txt";
        #endregion

        /// <summary>
        /// Places the configuration folder under the mini game folder, e.g. ("Puzzle", "Easy")
        /// gives "MiniGames/Puzzle/Easy/LevelConfiguration"; unlike MiniGameIconPath it has no
        /// branch for an empty configuration, which yields "MiniGames/Puzzle//LevelConfiguration".
        /// </summary>
        public static string MiniGameLevelConfigurationPath(string mainIdentifier, string configurationIdentifier)
        {
            return string.Format("MiniGames/{0}/{1}/LevelConfiguration", mainIdentifier, configurationIdentifier);
        }
        #endregion

        /// <summary>
        /// A null or empty configuration gives the mini game's own icon, "MiniGames/Puzzle/icon";
        /// otherwise {1} is used twice, so ("Puzzle", "Easy") gives
        /// "MiniGames/Puzzle/Easy/icon_Easy" and the file name must repeat the folder name.
        /// </summary>
        public static string MiniGameIconPath(string mainIdentifier, string configurationIdentifier)
        {
            if (string.IsNullOrEmpty(configurationIdentifier)) return string.Format("MiniGames/{0}/icon", mainIdentifier);
            return string.Format("MiniGames/{0}/{1}/icon_{1}", mainIdentifier, configurationIdentifier);
        }

        #region Ensiklopedia
        /// <summary>
        /// For identifier "01-Wudhu" this gives "IslamicEncyclopedias/01-Wudhu/EXPLANATION", the
        /// short extension-less counterpart of DefaultIslamicEncyclopediaExplanationPath.
        /// </summary>
        public static string IslamicEncyclopediaExplanationPath(string mainidentifier)
        {
            return string.Format("IslamicEncyclopedias/{0}/EXPLANATION", mainidentifier);
        }
        #endregion

        #region Character
        /// <summary>
        /// Character assets share one folder per identifier holding "Icon", "Icon 2" (with a space)
        /// and "EXPLANATION", capitalised unlike the lowercase "icon" used by the other categories.
        /// </summary>
        public static string CharacterIconPath(string mainIdentifier)
        {
            return string.Format("Characters/{0}/Icon", mainIdentifier);
        }

        public static string CharacterIcon2Path(string mainIdentifier)
        {
            return string.Format("Characters/{0}/Icon 2", mainIdentifier);
        }

        public static string CharacterExplanationPath(string mainIdentifier)
        {
            return string.Format("Characters/{0}/EXPLANATION", mainIdentifier);
        }
        #endregion

        #region Kartu Kebaikan
        /// <summary>
        /// Same folder-per-identifier layout as characters, but the icon file is the lowercase
        /// "icon".
        /// </summary>
        public static string KartuKebaikanExplanationPath(string mainIdentifier)
        {
            return string.Format("KartuKebaikans/{0}/EXPLANATION", mainIdentifier);
        }

        public static string KartuKebaikanIconPath(string mainIdentifier)
        {
            return string.Format("KartuKebaikans/{0}/icon", mainIdentifier);
        }
        #endregion

        #region Comic
        public static string ComicIconPath(string mainIdentifier)
        {
            return string.Format("Comics/{0}/icon", mainIdentifier);
        }
        #endregion

        #region Trivia
        /// <summary>
        /// For identifier "01-Mabit" the two trivia builders give the short extension-less
        /// counterparts of DefaultTriviumExplanationPath and DefaultTriviumIconPath.
        /// </summary>
        public static string TriviumExplanationPath(string mainidentifier)
        {
            return string.Format("Trivia/{0}/EXPLANATION", mainidentifier);
        }

        public static string TriviumIconPath(string mainIdentifier)
        {
            return string.Format("Trivia/{0}/icon", mainIdentifier);
        }
        #endregion

        #region UI Path
        /// <summary>
        /// The names are passed through as written, so spaces and capitalisation must match the
        /// prefab names as they stand.
        /// </summary>
        public const string UIParentAppPath = "UI/UI Parent App";
        public const string UIPetunjukInstalasiPath = "UI/UI Petunjuk Instalasi";
        public const string UIConfirmPath = "UI/UI Confirm";
        public const string UIInputVoucherPath = "UI/UI Input Voucher";
        public const string UIInfoPath = "UI/UI Info";
        public const string AssetMarketingContentPath = "Marketing Content Data";
        public const string UISelamatMeriahPath = "UI/UI Selamat Meriah";

        public const string UILogin = "UI/UI Login";
        public const string UISetting = "UI/UI Setting";
        public const string UIMiniGameMenuPath = "UI/UI Mini Game Menu";
        public const string UIMiniGameItemPath = "UI/UI Mini Game Item";
        public const string UIEnsiklopediaMenuPath = "UI/UI Ensiklopedia";
        public const string UIIslamicEncycDetailPath = "UI/UI Islamic Encyclopedia Detail";
        public const string UIGeneralEncycItemPath = "UI/UI General Encyclopedia Item";
        public const string UIGeneralEncycDetailPath = "UI/UI General Encyclopedia Detail";
        public const string UIKoleksiPath = "UI/UI Koleksi";
        public const string UICharacterItemPath = "UI/UI Character Item";
        public const string UICharacterDetailPath = "UI/UI Character Detail";
        public const string UIKartuKebaikanItemPath = "UI/UI Kartu Kebaikan Item";
        public const string UIKartuKebaikanDetailPath = "UI/UI Kartu Kebaikan Detail";
        #endregion

        #region Login

        /// <summary>
        /// Login screens follow the same "UI/" folder convention as the group above.
        /// </summary>
        public const string UIInputPhoneNumberPath = "UI/UI Input Phone Number";
        public const string UIInputOTPPath = "UI/UI Input OTP";
        public const string UIConfirmDataDifferent = "UI/UI Confirm Data Different";
        public const string UILoginIOSPath = "UI/UI Login IOS";
        public const string UIRegisterPath = "UI/UI Register";
        public const string UIInputPasswordPath = "UI/UI Input Password";
        public const string UIForgotPasswordPath = "UI/UI Forgot Password";
        public const string UISelamatPath = "UI/UI Selamat";
        #endregion
    }
}
