/*
 * Static helpers that remember the screen size seen on first use, derive a camera aspect for the
 * requested orientation from it, and size orthographic cameras to show a given world width, height
 * or both. Call ChangeScreenToLandscape or ChangeScreenToPortrait before
 * ScaleViewMatchWidthHeight, since CameraAspect stays 0 until one of them runs.
 */
using UnityEngine;

namespace GARRETRA
{
    public class ScreenManager
    {
        private static bool _isLandspace;

        private static int _screenWidth = -1;

        private static int _screenHeight = -1;

        private static float _cameraAspect;

        public static float CameraAspect
        {
            get { return _cameraAspect; }
            set { _cameraAspect = value; }
        }

        /// <summary>
        /// Uses the cached first size, not the current one, so the result is always the long side
        /// over the short side: 720x1280 at first use gives 1280 / 720 ≈ 1.78.
        /// </summary>
        public static void ChangeScreenToLandscape()
        {
            CheckAspectRatio();

            if (_isLandspace)
                _cameraAspect = (float)_screenWidth / _screenHeight;
            else
                _cameraAspect = (float)_screenHeight / _screenWidth;

            Screen.orientation = ScreenOrientation.LandscapeLeft;
        }

        public static void ChangeScreenToPortrait()
        {
            CheckAspectRatio();

            if (_isLandspace)
                _cameraAspect = (float)_screenHeight / _screenWidth;
            else
                _cameraAspect = (float)_screenWidth / _screenHeight;

            Screen.orientation = ScreenOrientation.Portrait;
        }

        public static void CheckAspectRatio()
        {
            // The -1 sentinel makes this capture the size only once; a square screen counts as
            // landscape.
            if (_screenWidth == -1 && _screenHeight == -1)
            {
                _screenWidth = Screen.width;
                _screenHeight = Screen.height;
                _isLandspace = (_screenWidth >= _screenHeight);
            }
        }

        /// <summary>
        /// Orthographic size is half the visible height and the visible width is that height times
        /// the aspect, so width 16 at aspect 2 gives size 4.
        /// </summary>
        public static void ScaleViewMatchWidth(Camera camera, float width)
        {
            camera.orthographicSize = width / (camera.aspect * 2.0f);
        }

        public static void ScaleViewMatchHeight(Camera camera, float height)
        {
            camera.orthographicSize = height / (2.0f);
        }

        public static void ScaleViewMatchWidthHeight(Camera camera, float width, float height)
        {
            var planeHeight = height / (2.0f);
            var planeWidthBaseOnHeight = _cameraAspect * planeHeight * 2.0f;

            // Picks the smaller size so the view is filled and the other axis is cropped: aspect
            // 1.78, width 16 and height 10 give 17.8 > 16, so the width is matched.
            if (planeWidthBaseOnHeight > width)
                ScaleViewMatchWidth(camera, width);
            else ScaleViewMatchHeight(camera, height);
        }
    }
}
