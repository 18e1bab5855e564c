/*
 * Rescales its object every frame from its world y position, using GameManager's ZoomSetting. The
 * scale changes linearly with the distance between ZoomThreshold and y, is clamped to
 * ScaleRangeMultiplier, and is applied to a base scale of one. It runs in edit mode too, and
 * disabling it puts the scale back to one.
 */
using UnityEngine;
using com.kleberswf.lib.core;

/// <summary>
/// Depth scaler.
/// Scaling based on threshold
/// </summary>

namespace GARRETRA.PAC
{
    [ExecuteInEditMode]
    public class DepthScaler : MonoBehaviour
    {
        private ZoomSetting _zoomSetting;

        private Vector3 _defaultScale;

        private void Start()
        {
            _defaultScale = Vector3.one;
            var gameManager = Singleton<GameManager>.Instance;
            // Falls back to a scene search when the singleton's Instance is null.
            if(gameManager == null)
            {
                gameManager = GameObject.FindObjectOfType<GameManager>();
            }
            _zoomSetting = gameManager.ZoomSetting;
        }

        private void Update()
        {
            // Example: Max 1.2, ScaleSpeed 0.1, ZoomThreshold 0, y 3 gives 1.2 + 0.1 × (0 − 3) =
            // 0.9. With Min 0.5 the clamp keeps 0.9. At y −2 the value is 1.4, which clamps down
            // to 1.2.
            var newScale = (float)(_zoomSetting.ScaleRangeMultiplier.Max + _zoomSetting.ScaleSpeed * (_zoomSetting.ZoomThreshold - transform.position.y));
            newScale = Mathf.Clamp(newScale, _zoomSetting.ScaleRangeMultiplier.Min, _zoomSetting.ScaleRangeMultiplier.Max);
            var currentScale = _defaultScale * newScale;
            transform.localScale = currentScale;
        }

        private void OnDestroy()
        {
            _zoomSetting = null;
        }

        private void OnDisable()
        {
            transform.localScale = _defaultScale;
        }
    }
}
