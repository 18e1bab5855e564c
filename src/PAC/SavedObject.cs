/*
 * Stores a GameObject's world position and active flag in PlayerPrefs under keys built from the
 * active scene's name and the object's name, and restores them later. Save writes all four values
 * and writes them to disk only when directSave is true. Load falls back to the object's current
 * state for any key not yet stored.
 */
namespace GARRETRA.PAC
{
    using System;
    using UnityEngine;
    using UnityEngine.SceneManagement;

    [Serializable]
    public class SavedObject : IPlayerPrefable
    {
        [SerializeField]
        private GameObject _object;

        public GameObject Object
        {
            get { return _object; }
            set { _object = value; }
        }

        public void Save(bool directSave)
        {
            // Save Position
            PlayerPrefs.SetFloat(PlayerPrefsKey.SavedObjectPositionX(SceneManager.GetActiveScene().name, _object.name), _object.transform.position.x);
            // The keys depend on the object's name, so two saved objects with the same name in one
            // scene share the same entries.
            PlayerPrefs.SetFloat(PlayerPrefsKey.SavedObjectPositionY(SceneManager.GetActiveScene().name, _object.name), _object.transform.position.y);
            PlayerPrefs.SetFloat(PlayerPrefsKey.SavedObjectPositionZ(SceneManager.GetActiveScene().name, _object.name), _object.transform.position.z);
            // Save Active State
            PlayerPrefs.SetInt(PlayerPrefsKey.SavedObjectActive(SceneManager.GetActiveScene().name, _object.name), (_object.activeSelf) ? 1 : 0);

            // Without directSave the values sit in PlayerPrefs' memory until PlayerPrefs.Save runs
            // elsewhere or the application quits normally.
            if (directSave)
                PlayerPrefs.Save();
        }

        public void Load()
        {
            // Load Position
            Vector3 position = Vector3.zero;
            position.x = PlayerPrefs.GetFloat(PlayerPrefsKey.SavedObjectPositionX(SceneManager.GetActiveScene().name, _object.name), _object.transform.position.x);
            position.y = PlayerPrefs.GetFloat(PlayerPrefsKey.SavedObjectPositionY(SceneManager.GetActiveScene().name, _object.name), _object.transform.position.y);
            position.z = PlayerPrefs.GetFloat(PlayerPrefsKey.SavedObjectPositionZ(SceneManager.GetActiveScene().name, _object.name), _object.transform.position.z);
            // The position is applied before the active state, so an object that is being
            // deactivated still ends up at its saved place.
            _object.transform.position = position;
            // Set Active State
            _object.SetActive(PlayerPrefs.GetInt(PlayerPrefsKey.SavedObjectActive(SceneManager.GetActiveScene().name, _object.name), (_object.activeSelf) ? 1 : 0) == 1);
        }
    }
}
