/*
 * Each play toggles the animator's "Enable" flag and picks a sound based on the state it leaves.
 * The flag is kept in PlayerPrefs under a key built from the active scene's name and the object's
 * name, so Load can restore it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using com.kleberswf.lib.core;
using GARRETRA.Utility;

namespace GARRETRA.PAC
{
    public class TwoStateAnimationDecorationObjectHandler : DecorationObjectHandler, IPlayerPrefable
    {
        [SerializeField] private AudioDetail _firstStateAudio;
        [SerializeField] private AudioDetail _otherStateAudio;

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _firstStateAudio = null;
            _otherStateAudio = null;
        }

        private string DecorationKey
        {
            get
            {
                // For scene "Room" and object "Lamp" the key is
                // TwoStateDecorationObject_Enable_Room_Lamp. Two objects with the same name in one
                // scene share this key.
                return string.Format("TwoStateDecorationObject_Enable_{0}_{1}", 
                    SceneManager.GetActiveScene().name, gameObject.name);
            }
        }
        public override void Play()
        {
            base.Play();
            bool enable = _animator.GetBool("Enable");
            _animator.SetBool("Enable", !enable);
            // enable holds the value from before the toggle. Switching on plays _firstStateAudio
            // and switching off plays _otherStateAudio.
            AudioManager.Instance.PlaySFX(enable ? _otherStateAudio : _firstStateAudio, false);
            Save(false);
        }

        public void Save(bool directSave)
        {
            bool enable = _animator.GetBool("Enable");
            PlayerPrefs.SetInt(DecorationKey, enable ? 1 : 0);
            if (directSave)
                PlayerPrefs.Save();
        }

        public void Load()
        {
            bool enable = PlayerPrefs.GetInt(DecorationKey, 0) == 1;
            _animator.SetBool("Enable", enable);
        }
    }

}
