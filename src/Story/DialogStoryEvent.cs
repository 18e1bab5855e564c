/*
 * Shows a chat balloon, plays its voice clip and hides the balloon once the clip's length has
 * elapsed. Awake hides the balloon first, so it appears only while the event runs.
 */
using System.Collections;
using UnityEngine;
using com.kleberswf.lib.core;

namespace GARRETRA.Story
{
    public class DialogStoryEvent : BaseStoryEvent
    {
        [SerializeField, Header("Child Event")] private GameObject _balloonChat = null;
        [SerializeField] private AudioDetail _audioChat = null;

        private void Awake()
        {
            _balloonChat.SetActive(false);
        }

        public override IEnumerator ExecuteEvent()
        {
            _balloonChat.SetActive(true);
            Singleton<AudioManager>.Instance.PlaySFX(_audioChat);

            yield return new WaitForSeconds(_audioChat.Clip.length);

            _balloonChat.SetActive(false);
        }
    }
}
