/*
 * Plays one sound effect from an inspector-set list by index through the shared AudioManager,
 * logging instead of throwing when the call fails.
 */
using com.kleberswf.lib.core;
using UnityEngine;

namespace GARRETRA
{
    public class SFXPlayer : MonoBehaviour
    {
        [SerializeField] private AudioDetail[] _SFXList;
        private void OnDestroy()
        {
            _SFXList = null;
        }

        /// <summary>
        /// Any exception, such as an index outside the array, is caught and logged with the index,
        /// so callers get no error back.
        /// </summary>
        public void PlaySFX(int index)
        {
            try
            {
                Singleton<AudioManager>.Instance.PlaySFX(_SFXList[index], false);
            }
            catch (System.Exception)
            {
                Debug.LogErrorFormat("Failed Play SFX index {0}", index);
            }
        }
    }
}
