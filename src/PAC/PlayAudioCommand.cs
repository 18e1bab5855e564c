/*
 * Fungus command that starts a coroutine to play an AudioDetail through AudioManager after a
 * delay, then continues the block at once without waiting for the sound. A looping detail is
 * started once; otherwise the clip is played loop times, and each start waits for the previous
 * clip's length. Nothing plays when the detail or its clip is null.
 */
using System.Collections;
using Fungus;
using UnityEngine;
using com.kleberswf.lib.core;

namespace GARRETRA.PAC
{
    [CommandInfo("PointAndClick",
                "Play Audio",
                "Play Audio For Point And Click")]
    public class PlayAudioCommand : Command
    {
        public AudioDetail _audio;
        public float delay;
        public int loop = 1;

        public PlayAudioCommand()
        {
        }

        public override void OnEnter()
        {
            if(_audio != null)
            {
                if(_audio.Clip != null)
                {
                    StartCoroutine(PlaySFX());
                }
            }
            Continue();
        }

        private void OnDestroy()
        {
            _audio = null;
        }

        public IEnumerator PlaySFX()
        {
            yield return new WaitForSeconds(delay);
            if (_audio.Loop)
            {
                AudioManager.Instance.PlaySFX(_audio, false);
            }
            else
            {
                float audioLength = _audio.Clip.length;
                // Example: loop 3 with a 2 s clip starts the clip at delay, delay+2 and delay+4
                // seconds; a loop of 0 or less plays nothing.
                for (int i = 0; i < loop; i++)
                {
                    AudioManager.Instance.PlaySFX(_audio, false);
                    yield return new WaitForSeconds(audioLength);
                }
            }
        }

        public override string GetSummary()
        {
            if(_audio == null || _audio.Clip == null)
            {
                return "Play No Audio";
            }

            return string.Format("Play : \"{0}\"", _audio.Clip.name);
        }

        public override Color GetButtonColor()
        {
            return new Color32(248, 165, 16, 255);
        }
    }
}
