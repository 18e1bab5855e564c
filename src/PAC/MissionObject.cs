/*
 * Interaction object that also keeps a current mission id in PlayerPrefs for each scene and object
 * name, and sends completion and reset callbacks.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace GARRETRA.PAC
{
    public class MissionObject : TwoWayInteractionObject
    {
        [Header("Debug")]
        [SerializeField] private string _currentMissionId = string.Empty;

        public UnityAction OnCompleted;
        public UnityAction OnResetCompleted;

        public string CurrentMissionId { get { return _currentMissionId; } set { _currentMissionId = value; } }

        /// <summary>
        /// Deactivates the object before the callback, so handlers see it as inactive.
        /// </summary>
        public void SetComplete()
        {
            Active = false;

            if (OnCompleted != null)
                OnCompleted();
        }

        public void ResetCompleted()
        {
            if (OnResetCompleted != null)
                OnResetCompleted();
        }

        /// <summary>
        /// Writes the mission id, then lets the base save; a direct save flushes both.
        /// </summary>
        public override void Save(bool directSave)
        {
            PlayerPrefs.SetString(
                PlayerPrefsKey.MissionObjectObjectMissionId(SceneManager.GetActiveScene().name, name), _currentMissionId);

            base.Save(directSave);
        }

        /// <summary>
        /// Missing keys keep the current id as the default.
        /// </summary>
        public override void Load()
        {
            _currentMissionId = PlayerPrefs.GetString(
                PlayerPrefsKey.MissionObjectObjectMissionId(SceneManager.GetActiveScene().name, name), _currentMissionId);
            
            base.Load();
        }
    }
}
