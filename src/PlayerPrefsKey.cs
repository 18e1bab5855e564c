/*
 * Gathers every PlayerPrefs key the game uses in one place. Constants name single global values,
 * and static methods build keys per scene, character, object, episode, mini-game or child with
 * string.Format. A key is only its formatted text, so a reader must pass the same arguments, in
 * the same order, as the writer did.
 */
namespace GARRETRA
{
    using System;

    /// <summary>
    /// Static class: nothing is instantiated, and every member is either a const or a pure string
    /// builder.
    /// </summary>
    public static class PlayerPrefsKey
    {
        // Data sementara sebelum login.
        public const string CurrentMissionId = "CurrentMissionId";
        /// <summary>
        /// These constant keys have no scene, child or object part, so each holds one value for the
        /// whole installation.
        /// </summary>
        public const string CurrentMissionClickToDone = "CurrentMissionClickToDone";
        public const string InProgress = "InProgress";
        public const string LastSceneLoaded = "LastSceneLoaded";
        public const string GoogleLoginSetPassword = "GoogleLoginSetPassword";
        public const string AutoDialog = "AutoDialog";

        // Login Data
        public const string SessionId = "SessionId";
        /// <summary>
        /// SessionId and Email are plain keys, so only one login is kept on the device at a time.
        /// </summary>
        public const string Email = "Email";

        // Version
        public const string Version = "Version";

        // Session
        public const string ChildIndex = "ChildIndex";

        // Session
        public const string RegisterDeviceCode = "RegisterDeviceCode";

        // Local Data Progress
        public const string LocalDataProgress = "LocalDataProgress";

        // Play Stats
        public const string PlayDuration = "PlayDuration";

        // Reset Game
        public const string ResetData = "ResetData";

        // Collection
        public const string FoundCharacter = "FoundCharacter";
        /// <summary>
        /// The Found* keys are single global entries, not per child.
        /// </summary>
        public const string FoundKartuKebaikan = "FoundKartuKebaikan";
        public const string FoundComic = "FoundComic";
        public const string FoundGeneralEncyclopedia = "FoundGeneralEncyclopedia";
        /// <summary>
        /// The stored text is "FOundIslamicEncyclopedia" with a capital O, and PlayerPrefs keys are
        /// case-sensitive, so callers should use this constant rather than retype the text.
        /// </summary>
        public const string FoundIslamicEncyclopedia = "FOundIslamicEncyclopedia";

        // Evaluation
        public const string EvaluationAnswer = "EvaluationAnswer";

        // First Time Play
        public const string FirstTimePlayOld = "FirstTimePlay";

        #region PAC

        // Has Reset State
        public static string HasResetState(string sceneName) { return string.Format("P&C_HasLoaded_{0}", sceneName); }

        // Current Block
        public static string CurrentBlock(string sceneName) { return string.Format("P&C_CurrentBlock_{0}", sceneName); }

        // Mode
        public static string NormalMode() { return string.Format("Normal_Mode"); }

        // BGM
        public static string BGM() { return string.Format("BGM"); }
        /// <summary>
        /// NormalMode, BGM and BGMVolume take no argument, so string.Format only returns the
        /// literal. For example, BGMVolume() gives "BGM_Volume", one value shared by every scene.
        /// </summary>
        public static string BGMVolume() { return string.Format("BGM_Volume"); }

        // Energi
        public static string EnergiKebaikan() { return string.Format("Energi_Kebaikan"); }

        // Tampilkan Pengumuman
        public static string TampilkanPengumuman(string childId) { return string.Format("TampilkanPengumuman_{0}", childId); }

        // Character
        public static string CharacterPositionX(string characterName, string sceneName) { return string.Format("P&C_Character_Position_X_{0}_{1}", characterName, sceneName); }
        /// <summary>
        /// The position keys take the character first and the scene second. For example,
        /// CharacterPositionY("Cat", "Kitchen") gives "P&amp;C_Character_Position_Y_Cat_Kitchen".
        /// </summary>
        public static string CharacterPositionY(string characterName, string sceneName) { return string.Format("P&C_Character_Position_Y_{0}_{1}", characterName, sceneName); }
        public static string CharacterPositionZ(string characterName, string sceneName) { return string.Format("P&C_Character_Position_Z_{0}_{1}", characterName, sceneName); }
        /// <summary>
        /// This key takes the scene first and the character second, the reverse of the position
        /// keys. For example, ("Kitchen", "Cat") gives
        /// "P&amp;C_Character_Face_Direction_Right_Kitchen_Cat", and swapped arguments address a
        /// different key.
        /// </summary>
        public static string CharacterFaceDirectionRight(string sceneName, string characterName) { return string.Format("P&C_Character_Face_Direction_Right_{0}_{1}", sceneName, characterName); }
        /// <summary>
        /// The skin key has no scene part, so one skin is stored per character across all scenes.
        /// </summary>
        public static string CharacterSkin(string characterName) { return string.Format("P&C_Character_Skin_{0}", characterName); }

        // Notification Object
        public static string TwoWayInteractionObjectActive(string sceneName, string notificationObjectName) { return string.Format("P&C_TwoWayInteractionObject_Active_{0}_{1}", sceneName, notificationObjectName); }
        /// <summary>
        /// All the per-object interaction keys take the scene first and the object name second.
        /// </summary>
        public static string MissionObjectComplete(string sceneName, string objectName) { return string.Format("P&C_MissionObject_Complete_{0}_{1}", sceneName, objectName); }
        public static string TwoWayInteractionObjectActionType(string sceneName, string objectName) { return string.Format("P&C_TwoWayInteractionObject_Action_Type_{0}_{1}", sceneName, objectName); }
        public static string TwoWayInteractionObjectActionIndex(string sceneName, string objectName) { return string.Format("P&C_TwoWayInteractionObject_Action_Index_{0}_{1}", sceneName, objectName); }
        /// <summary>
        /// This text uses the TwoWayInteractionObject prefix, so it sits beside that object's
        /// action keys. For example, ("Kitchen", "Door") gives
        /// "P&amp;C_TwoWayInteractionObject_Mission_Id_Kitchen_Door".
        /// </summary>
        public static string MissionObjectObjectMissionId(string sceneName, string objectName) { return string.Format("P&C_TwoWayInteractionObject_Mission_Id_{0}_{1}", sceneName, objectName); }

        // Room Object
        public static string DoorLock(string sceneName, string doorName) { return string.Format("P&C_Door_Lock_{0}_{1}", sceneName, doorName); }

        // Use objects
        public static string EquipItemSprite(string characterName, int index) { return string.Format("P&C_Equip_ItemSprite_{0}_{1}", characterName, index); }
        public static string EquipItemRotation(string characterName, int index) { return string.Format("P&C_Equip_ItemRotation_{0}_{1}", characterName, index); }
        /// <summary>
        /// The index is formatted in decimal. For example, EquipItemSlot("Cat", 2) gives
        /// "P&amp;C_Equip_ItemSlot_Cat_2", with matching sprite and rotation keys at the same
        /// index.
        /// </summary>
        public static string EquipItemSlot(string characterName, int index) { return string.Format("P&C_Equip_ItemSlot_{0}_{1}", characterName, index); }
        /// <summary>
        /// EquipCount is a single key per character, with no index.
        /// </summary>
        public static string EquipCount(string characterName) { return string.Format("P&C_Equip_ItemCounter_{0}", characterName); }

        // Collection
        public static string CharactersLock(string characterName) { return string.Format("P&C_Character_Lock_{0}", characterName); }
        public static string KartuKebaikanLock(string kartuKebaikanName) { return string.Format("P&C_KartuKebaikan_Lock_{0}", kartuKebaikanName); }
        /// <summary>
        /// Each lock key is scoped only by its own name or id, so it is shared across scenes and
        /// children.
        /// </summary>
        public static string TriviumLock(string triviumId) { return string.Format("P&C_Trivium_Lock_{0}", triviumId); }

        public static string IslamicEncyclopediaLock(string id) { return string.Format("P&C_IslamicEncyclopedia_Lock_{0}", id); }

        // Trophy
        public static string BookTrophyCompleted(string episodeId) { return string.Format("P&C_Episode_Book_Trophy_Completed_{0}", episodeId); }
        public static string AdditionalTrophyCompleted(string episodeId) { return string.Format("P&C_Episode_Additional_Trophy_Completed_{0}", episodeId); }
        /// <summary>
        /// This overload is distinct from the one-argument MiniGameStar below. ("E1", 0) gives
        /// "P&amp;C_Episode_MiniGame_Trophy_Star_E1_0", while MiniGameStar("E1") gives
        /// "MiniGames_Star_E1".
        /// </summary>
        public static string MiniGameStar(string episodeId, int index) { return string.Format("P&C_Episode_MiniGame_Trophy_Star_{0}_{1}", episodeId, index); }
        /// <summary>
        /// Toy box entries are indexed per episode, so each index has its own key.
        /// </summary>
        public static string ToyBoxCollected(string episodeId, int index) { return string.Format("P&C_Episode_ToyBox_Collected_{0}_{1}", episodeId, index); }

        // Saved GameObject
        public static string SavedObjectPositionX(string sceneName, string objectName) { return string.Format("P&C_Saved_Object_Position_X_{0}_{1}", sceneName, objectName); }
        /// <summary>
        /// SavedObject builds these keys with the active scene's name and the GameObject's name.
        /// </summary>
        public static string SavedObjectPositionY(string sceneName, string objectName) { return string.Format("P&C_Saved_Object_Position_Y_{0}_{1}", sceneName, objectName); }
        public static string SavedObjectPositionZ(string sceneName, string objectName) { return string.Format("P&C_Saved_Object_Position_Z_{0}_{1}", sceneName, objectName); }
        /// <summary>
        /// The key text contains "_Active_X_", and stored values are only found again while it
        /// stays exactly so.
        /// </summary>
        public static string SavedObjectActive(string sceneName, string objectName) { return string.Format("P&C_Saved_Object_Active_X_{0}_{1}", sceneName, objectName); }

        // Camera Confing
        public static string CameraOrthographicSize(string sceneName) { return string.Format("P&C_Camera_Orthographic_Size_{0}", sceneName); }
        /// <summary>
        /// The camera keys are per scene only.
        /// </summary>
        public static string CameraTarget(string sceneName) { return string.Format("P&C_Camera_Target_{0}", sceneName); }

        #endregion

        #region MiniGame
        public static string MiniGameLock(string miniGameId) { return string.Format("MiniGames_IsLock_{0}", miniGameId); }
        public static string MiniGameStar(string miniGameId) { return string.Format("MiniGames_Star_{0}", miniGameId); }
        public static string MiniGameGrindingCounter(string miniGameId) { return string.Format("MiniGames_GrindingCounter_{0}", miniGameId); }
        /// <summary>
        /// A reset date is kept as three separate keys per mini-game: day, month and year.
        /// </summary>
        public static string MiniGameLastDateResetDay(string miniGameId) { return string.Format("MiniGames_LastDateReset_Day_{0}", miniGameId); }
        public static string MiniGameLastDateResetMonth(string miniGameId) { return string.Format("MiniGames_LastDateReset_Month_{0}", miniGameId); }
        public static string MiniGameLastDateResetYear(string miniGameId) { return string.Format("MiniGames_LastDateReset_Year_{0}", miniGameId); }
        /// <summary>
        /// The child id comes first here. For example, ("c1", "m1") gives
        /// "MiniGames_HasPlayed_c1_m1".
        /// </summary>
        public static string HasMiniGamePlayed(string childId, string miniGameId) { return string.Format("MiniGames_HasPlayed_{0}_{1}", childId, miniGameId); }
        public static string MiniGameBeingGrindedId() { return string.Format("MiniGamesGrinded"); }
        /// <summary>
        /// The grinding keys have no id part, so only one grinded mini-game and its star value are
        /// stored at a time.
        /// </summary>
        public static string MiniGameBeingGrindedStar() { return string.Format("MiniGamesGrinded_Star"); }
        /// <summary>
        /// This takes the child id first. ("c1", "m1") gives "MiniGames_LastDateReset_Year_c1_m1",
        /// while MiniGameLastDateResetYear("m1") gives "MiniGames_LastDateReset_Year_m1".
        /// </summary>
        public static string MiniGameLastDateReset(string childId, string miniGameId) { return string.Format("MiniGames_LastDateReset_Year_{0}_{1}", childId, miniGameId); }
        #endregion

        #region Episode
        public static string EpisodeBeingPlayedId() { return string.Format("EpisodeBeingPlayed_Id"); }
        public static string EpisodeBeingPlayedTrophy() { return string.Format("EpisodeBeingPlayed_Trophy"); }
        /// <summary>
        /// The episode-being-played keys are global, so they track one episode at a time.
        /// </summary>
        public static string EpisodeBeingPlayedNewEpisode() { return string.Format("EpisodeBeingPlayed_NewEpisode"); }
        #endregion

        #region DailyActivity
        /// <summary>
        /// For example, FirstTimePlay("u1") gives "FirstTimePlay_u1", a different key from the
        /// FirstTimePlayOld constant, which is the bare "FirstTimePlay".
        /// </summary>
        public static string FirstTimePlay(string userId) { return string.Format("FirstTimePlay_{0}", userId); }
        #endregion
    }
}
