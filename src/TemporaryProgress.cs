using GARRETRA.Data;
using UnityEngine;
using GARRETRA.PAC;

namespace GARRETRA
{
    /// <summary>
    /// Progress of the episode being played, kept while the player leaves it for a mini-game or a
    /// comic and returns.
    /// </summary>
    public class TemporaryProgress
    {
        public EpisodeData EpisodeData { get; set; }
        public EpisodeData LastPlayedEpisode { get; set; }

        /// <summary>
        /// The episode just finished, until the menu has shown what it earned.
        /// </summary>
        public EpisodeData LastCompletedEpisode { get; set; }
        public ArcData ArcData { get; set; }
        public SeasonData SeasonData { get; set; }
        public PlayerProgress.ArcProgress ArcProgress { get; set; }
        public PlayerProgress.EpisodeProgress EpisodeProgress { get; set; }
        public bool HasCompletedEpisode { get; set; }

        /// <summary>
        /// The episode scene a mini-game or comic was started from.
        /// </summary>
        public string LastSceneLoaded { get; set; }

        /// <summary>
        /// The music the episode plays, brought back when the player returns to it.
        /// </summary>
        public BGMData BGMData { get; } = new BGMData();

        /// <summary>
        /// The block the episode's flowchart resumes at when the scene loads again.
        /// </summary>
        public void RecordCurrentBlockData(string sceneName, string block)
        {
            PlayerPrefs.SetString(PlayerPrefsKey.CurrentBlock(sceneName), block);
        }

        /// <summary>
        /// What the camera of that scene follows (by object name) and its size when it loads again.
        /// </summary>
        public void RecordCameraData(string sceneName, string targetName, float orthographicSize)
        {
            PlayerPrefs.SetString(PlayerPrefsKey.CameraTarget(sceneName), targetName);
            PlayerPrefs.SetFloat(PlayerPrefsKey.CameraOrthographicSize(sceneName), orthographicSize);
        }

        /// <summary>
        /// Where a character of that scene stands and which way it faces, as it saves itself.
        /// </summary>
        public void RecordCharacterData(string characterName, string sceneName, Vector3 position, bool faceDirectionIsRight)
        {
            PlayerPrefs.SetFloat(PlayerPrefsKey.CharacterPositionX(characterName, sceneName), position.x);
            PlayerPrefs.SetFloat(PlayerPrefsKey.CharacterPositionY(characterName, sceneName), position.y);
            PlayerPrefs.SetFloat(PlayerPrefsKey.CharacterPositionZ(characterName, sceneName), position.z);
            PlayerPrefs.SetInt(PlayerPrefsKey.CharacterFaceDirectionRight(sceneName, characterName), faceDirectionIsRight ? 1 : 0);
        }

        public void RecordSkinData(string characterName, string skinName)
        {
            PlayerPrefs.SetString(PlayerPrefsKey.CharacterSkin(characterName), skinName);
        }

        /// <summary>
        /// The state of a mission object of that scene, as it saves itself.
        /// </summary>
        public void RecordMissionObjectData(string objectName, string sceneName, bool active, bool complete, string missionId, int actionIndex, TwoWayInteractionObject.ActionType actionType)
        {
            PlayerPrefs.SetInt(PlayerPrefsKey.TwoWayInteractionObjectActive(sceneName, objectName), active ? 1 : 0);
            PlayerPrefs.SetInt(PlayerPrefsKey.MissionObjectComplete(sceneName, objectName), complete ? 1 : 0);
            PlayerPrefs.SetString(PlayerPrefsKey.MissionObjectObjectMissionId(sceneName, objectName), missionId);
            PlayerPrefs.SetInt(PlayerPrefsKey.TwoWayInteractionObjectActionIndex(sceneName, objectName), actionIndex);
            PlayerPrefs.SetInt(PlayerPrefsKey.TwoWayInteractionObjectActionType(sceneName, objectName), (int)actionType);
        }
    }
}
