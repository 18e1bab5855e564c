/*
 * Initializes the OneSignal SDK when this singleton starts, registering the static
 * HandleNotificationOpened as the notification-opened callback before ending the builder setup.
 */
using UnityEngine;
using com.kleberswf.lib.core;

namespace GARRETRA
{
    public class OneSignalManager : Singleton<OneSignalManager>
    {
        private const string ONESIGNAL_APP_ID = "YOUR_ONESIGNAL_APP_ID";
        private static OneSignal.NotificationOpened _notificationOpenedHandler;

        void Start()
        {
            OneSignal.UnityBuilder builder = OneSignal.StartInit(ONESIGNAL_APP_ID);

            // The delegate lives in a static field, so it is built once and the same instance is
            // reused on later starts.
            if (_notificationOpenedHandler == null)
            {
                _notificationOpenedHandler = new OneSignal.NotificationOpened(OneSignalManager.HandleNotificationOpened);
            }

            builder.HandleNotificationOpened(_notificationOpenedHandler);
            builder.EndInit();
        }

        private static void HandleNotificationOpened(OSNotificationOpenedResult result)
        {
        }
    }
}
