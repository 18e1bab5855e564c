/*
 * Fades the background music to a target volume over a duration and records that volume in the
 * temporary progress data right away, before the fade ends. With WaitUntilFinished set, the flow
 * continues from the fade's completion callback. Otherwise it continues at once, and the callback
 * does nothing.
 */
using UnityEngine;
using DG.Tweening;
using Fungus;

namespace GARRETRA.PAC
{
    [CommandInfo( "PointAndClick", "Set BGM Volume", "Set BGM Volume")]
    public class SetBGMVolumeCommand : Command
    {
        /// <summary>
        /// The Range attribute limits the inspector slider to values from 0 to 1.
        /// </summary>
        [Range(0.0f,1.0f)]
        public float EndValue;
        public float Duration;
        public bool WaitUntilFinished = true;

        public override void OnEnter()
        {
            AudioManager.Instance.FadeBGM(EndValue, Duration, OnCompleted);
            GameData.Instance.TempProgress.BGMData.Volume = EndValue;

            if(!WaitUntilFinished){
                Continue();
            }
        }

        private void OnCompleted()
        {
            if(WaitUntilFinished){
                Continue();
            }
        }

        public override string GetSummary()
        {
            return string.Format("Volume : {0}, Duration : {1}, WaitUntilFinished : {2}", EndValue, Duration, WaitUntilFinished);
        }

        public override Color GetButtonColor()
        {
            //R:248 G:165 B:16 A:255
            return new Color32(248, 165, 16, 255);
        }
    }
}
