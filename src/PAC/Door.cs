/*
 * Serializable door data: the interaction object, a lock flag and two Fungus block names. Save and
 * Load store the lock flag in PlayerPrefs under a key built from the active scene's name and the
 * door object's name. Both also forward to the door object's own Save and Load.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using com.kleberswf.lib.core;

namespace GARRETRA.PAC
{
    [System.Serializable]
    public class Door : IPlayerPrefable
    {
        [SerializeField]
        private TwoWayInteractionObject _doorObject;
        [SerializeField]
        private bool _lock;
        [SerializeField, BlockName]
        private string _successBlockId = string.Empty;
        [SerializeField,BlockName]
        private string _hintLockBlockId = string.Empty;

        public TwoWayInteractionObject DoorObject
        {
            get
            {
                return _doorObject;
            }
            set
            {
                _doorObject = value;
            }
        }

        public string SuccessBlockId
        {
            get
            {
                return _successBlockId;
            }
            set
            {
                _successBlockId = value;
            }
        }

        public string HintBlockId
        {
            get
            {
                return _hintLockBlockId;
            }
            set
            {
                _hintLockBlockId = value;
            }
        }

        public bool Lock
        {
            get
            {
                return _lock;
            }
            set
            {
                _lock = value;
            }
        }

        public void Save(bool directSave)
        {
            // Stored as 1 when locked and 0 otherwise. The key depends on the scene name and the
            // object name, so renaming either one no longer finds the saved value.
            PlayerPrefs.SetInt(PlayerPrefsKey.DoorLock(SceneManager.GetActiveScene().name, _doorObject.gameObject.name),
                _lock ? 1 : 0);

            _doorObject.Save(directSave);

            // Without directSave the values are only set, and writing them to disk is left to a
            // later PlayerPrefs.Save. The door object receives the same flag.
            if (directSave)
            {
                PlayerPrefs.Save();
            }
        }

        public void Load()
        {
            _doorObject.Load();
            // The current _lock is the default when no key exists, so an unsaved door keeps its
            // serialized value. Any stored value other than 1 reads as unlocked.
            _lock = (PlayerPrefs.GetInt(PlayerPrefsKey.DoorLock(SceneManager.GetActiveScene().name, _doorObject.gameObject.name),
                _lock ? 1 : 0) == 1 ? true : false);
        }
    }
}
