/*
 * One mission entry that saves its completed flag in PlayerPrefs, under a key built from the
 * active scene name and its notification object's name. On Load it runs the configured
 * Fungus-style blocks and either marks the object complete or lets it restore its own state.
 */
using UnityEngine;
using com.kleberswf.lib.core;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace GARRETRA.PAC
{
    [System.Serializable]
    public class MissionInfo : IPlayerPrefable
    {
        [SerializeField] private MissionObject _notificationObject = default;
        [SerializeField] private bool _complete = default;
        private bool _collected = default;
        [SerializeField, BlockName]  private string _onInitBlock = string.Empty;
        [SerializeField, BlockName]  private string _onCompletedBlock = string.Empty;
        [BlockName, SerializeField]  private string _onInitCompletedBlock = string.Empty;

        #region Properties

        public bool Collected { get { return _collected; } set { _collected = value; } }
        public MissionObject NotificationObject { get { return _notificationObject; } set { _notificationObject = value; } }
        public string OnCompletedBlock { get { return _onCompletedBlock; } set { _onCompletedBlock = value; } }
        public bool Complete { get { return _complete; } set { _complete = value; } }

        #endregion

        #region Method

        /// <summary>
        /// Saves the notification object first, then the flag as 1 or 0. Entries in different
        /// scenes with equal object names get separate keys.
        /// </summary>
        public void Save(bool directSave)
        {
            _notificationObject.Save(directSave);

            PlayerPrefs.SetInt(
                PlayerPrefsKey.MissionObjectComplete(SceneManager.GetActiveScene().name, _notificationObject.gameObject.name), _complete == true ? 1 : 0);

            if (directSave) PlayerPrefs.Save();
        }

        public void Load()
        {
            // Uses the current flag as the default, so a missing key keeps the serialized value.
            _complete = (PlayerPrefs.GetInt(
                PlayerPrefsKey.MissionObjectComplete(SceneManager.GetActiveScene().name, _notificationObject.gameObject.name), _complete == true ? 1 : 0) == 1) ? true : false;

            // "<None>" means no block is set. Otherwise the init block runs every time, complete
            // or not.
            if(_onInitBlock != "<None>")
                Singleton<GameManager>.Instance.ExecuteBlockOnStart(_onInitBlock);

            // Completed objects are deactivated through SetComplete and run the completed-init
            // block. Only objects that are not complete load their own saved state.
            if (_complete)
            {
                _notificationObject.SetComplete();

                if (_onInitCompletedBlock != "<None>")
                    Singleton<GameManager>.Instance.ExecuteBlockOnStart(_onInitCompletedBlock);
            }
            else
            {
                _notificationObject.Load();
            }
        }

        #endregion
    }
}
