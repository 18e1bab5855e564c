/*
 * Sets, saves and restores the skin of the Spine skeleton that belongs to a
 * SpineCharacterController, through PlayerPrefs. Each object's skin is stored under a key built
 * from its GameObject name, and the value stored is whatever skin the skeleton currently shows.
 */
using Spine.Unity;
using UnityEngine;
using GARRETRA.PAC.Attributes;

namespace GARRETRA.PAC
{
	public class SkinManager : MonoBehaviour
	{
        [SerializeField]
        private SpineCharacterController _spinController;

        [SerializeField]
        [Skin("_spinController")]
        private string _default;

        #region Properties

        public string Default
        {
            get
            {
                return _default;
            }
            set
            {
                _default = value;
            }
        }

        /// <summary>
        /// Reads the skin from the live skeleton rather than from a stored field. It falls back to
        /// "default" when the skeleton has no skin set.
        /// </summary>
        public string Name
        {
            get
            {
                // Get skin by skeleton.
                return _spinController.CharacterSkeletonAnimation.Skeleton.Skin != null ?
                    _spinController.CharacterSkeletonAnimation.Skeleton.Skin.Name : "default";
            }
        }

        #endregion

        #region MonoBehaviour API

        private void OnDestroy()
        {
            _spinController = null;
        }

        #endregion

        #region Public Methods

        public void SetSkin(string skin)
        {
            // The log runs before the change, so it shows the skin that is about to be replaced,
            // not the new one.
            Debug.LogFormat("Set Skin : {0}, skin : {1}", gameObject.name, Name);
            _spinController.CharacterSkeletonAnimation.Skeleton.SetSkin(skin);
        }

		public void Save(bool directSave)
		{
            Debug.LogFormat("Save Character : {0}, skin : {1}", gameObject.name, Name);
            PlayerPrefs.SetString(PlayerPrefsKey.CharacterSkin(gameObject.name), Name);
			if (directSave)
			{
                PlayerPrefs.Save();
			}
		}

		public void Load()
		{
            Debug.LogFormat("Load Character : {0}, skin : {1}", gameObject.name, Name);
            // The current skin name is the fallback value. With nothing saved for this object, the
            // skin that is already showing gets applied again.
            SetSkin(PlayerPrefs.GetString(PlayerPrefsKey.CharacterSkin(gameObject.name), Name));
		}

        #endregion
    }
}
