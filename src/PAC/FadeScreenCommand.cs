/*
 * Fungus command that asks FadeManager to fade the screen to a target alpha over a duration, using
 * a color, an optional sprite and either the top or the bottom layer. When waiting, the block
 * advances only from the completion callback; otherwise no callback is passed and the block
 * advances at once while the fade runs.
 */
using System;
using Fungus;
using UnityEngine;
using com.kleberswf.lib.core;

namespace GARRETRA.PAC
{
    [CommandInfo("PointAndClick",
                 "Fade Screeen",
                 "Fade Screen")]
    public class FadeScreenCommand : Command
    {
        public float _duration;
        /// <summary>
        /// Range limits the inspector slider to 0 through 1.
        /// </summary>
        [Range(0, 1)]
        public float _targetAlpha = 0;
        public Sprite _fadeSprite;
        public bool _waitUntilFinished = true;
        public Color _fadeColor = new Color(0, 0, 0, 1);
        public bool _topLayer = true;

        public override void OnEnter()
        {
            if (_waitUntilFinished)
            {
                FadeManager.Instance.Fade(_topLayer, _targetAlpha, _duration, _fadeColor, _fadeSprite, OnFadeComplete);
            }
            else
            {
                FadeManager.Instance.Fade(_topLayer, _targetAlpha, _duration, _fadeColor, _fadeSprite, null);
                Continue();
            }
        }

        private void OnDestroy()
        {
            _fadeSprite = null;
        }

        public override Color GetButtonColor()
        {
            return new Color32(248, 165, 16, 255);
        }

        public override string GetSummary()
        {

            // Only the layer choice is shown, e.g. "Fade using top layer" when _topLayer is true.
            return string.Format("Fade using {0} layer", _topLayer? "top" : "bottom");
        }

        void OnFadeComplete()
        {
            Continue();
        }
    }
}
