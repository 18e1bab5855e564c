/*
 * Singleton that sends fade requests to one of two FadeScreenCanvas instances, top or bottom. The
 * target alpha, duration, color, optional sprite and completion callback are passed through
 * unchanged.
 */
using UnityEngine;
using com.kleberswf.lib.core;
using DG.Tweening;

/// <summary>
/// Fade manager.
/// Manage fading for all scene  
/// </summary>

namespace GARRETRA.PAC
{
	public class FadeManager : Singleton<FadeManager>
	{
        [SerializeField]
        private FadeScreenCanvas _fadeScreenTop;
        [SerializeField]
        private FadeScreenCanvas _fadeScreenBottom;

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _fadeScreenTop = null;
            _fadeScreenBottom = null;
        }

        public void Fade(bool top, float targetAlpha, float duration, Color fadeColor, Sprite fadeSprite = null, TweenCallback action = null)
        {
            // When top is false, the bottom canvas gets the fade.
            FadeScreenCanvas fadeCanvas = top ? _fadeScreenTop : _fadeScreenBottom;
            fadeCanvas.Fade(targetAlpha, duration, fadeColor, fadeSprite, action);
        }
	}
} 
