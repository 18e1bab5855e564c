using UnityEngine;

namespace GARRETRA
{
    /// <summary>
    /// Starts the game's other apps on the device.
    /// </summary>
    public static class OutsideAppCaller
    {
        public const string StandaloneARPackage = "com.garretra.akuanaksholeh.ar";

        /// <summary>
        /// Opens the AR app; the store opens on its page where it is not installed.
        /// </summary>
        public static void LaunchStandaloneAR()
        {
            Application.OpenURL("market://launch?id=" + StandaloneARPackage);
        }
    }
}
