/*
 * Plays a sound effect through the AudioManager and finishes after the clip's length has passed,
 * so a sequence waits for it.
 */
using System.Collections;
using UnityEngine;
using com.kleberswf.lib.core;

namespace GARRETRA.Story
{
    public class SFXEvent : BaseStoryEvent
    {
        [SerializeField] private AudioDetail _sfx = null;

        public override IEnumerator ExecuteEvent()
        {
            Singleton<AudioManager>.Instance.PlaySFX(_sfx);

            yield return new WaitForSeconds(_sfx.Clip.length);
        }
    }
}
