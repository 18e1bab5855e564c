/*
 * Writes the active state of a named mission object in a named scene into the temporary progress
 * data, without touching any object in the running scene, then continues.
 */
using UnityEngine;
using Fungus;
using System;
using GARRETRA.Data;

namespace GARRETRA.PAC
{
    [CommandInfo( "PointAndClick", "SetActiveMissionObject", "Active Mission Object At Defined Scene")]
    public class SetActiveMissionObjectCommand : Command
    {
        public string _sceneName;
        public string _notificationObjectName;
        public bool _active;

        public override void OnEnter()
        {
            // The other recorded values are read back from PlayerPrefs under keys built from scene
            // and object name, with defaults when a key is absent: not complete, an empty mission
            // id, action index -1 and action type 0.
            GameData.Instance.TempProgress.RecordMissionObjectData(_notificationObjectName, _sceneName, _active, PlayerPrefs.GetInt(PlayerPrefsKey.MissionObjectComplete(_sceneName, _notificationObjectName), 0) == 1, PlayerPrefs.GetString(PlayerPrefsKey.MissionObjectObjectMissionId(_sceneName, _notificationObjectName), string.Empty), PlayerPrefs.GetInt(PlayerPrefsKey.TwoWayInteractionObjectActionIndex(_sceneName, _notificationObjectName), -1), (TwoWayInteractionObject.ActionType)PlayerPrefs.GetInt(PlayerPrefsKey.TwoWayInteractionObjectActionType(_sceneName, _notificationObjectName), 0));

            Continue();
        }

        public override Color GetButtonColor()
        {
            return new Color32(248, 165, 16, 255);
        }

        public override string GetSummary()
        {
            return string.Format("{0} at {1} : {2}", _notificationObjectName, _sceneName, _active);
        }
    }
}
