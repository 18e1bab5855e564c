// Stand-in for the OneSignal push-notification SDK, written from its callers in src: no service is contacted.
// It keeps the app id and the opened-notification handler the game starts it with; the host part opens a notification.

public class OneSignal
{
    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    private static NotificationOpened _opened;

    /// <summary>The app id the service was started with; null until EndInit.</summary>
    public static string AppId { get; private set; }

    public static UnityBuilder StartInit(string appId)
    {
        return new UnityBuilder(appId);
    }

    /// <summary>Host part: the player opens a notification; false when no handler took it.</summary>
    public static bool OpenNotification(OSNotificationOpenedResult result)
    {
        if (_opened == null) return false;
        _opened(result);
        return true;
    }

    public class UnityBuilder
    {
        private readonly string _appId;
        private NotificationOpened _handler;

        internal UnityBuilder(string appId) { _appId = appId; }

        public UnityBuilder HandleNotificationOpened(NotificationOpened handler)
        {
            _handler = handler;
            return this;
        }

        public void EndInit()
        {
            AppId = _appId;
            _opened = _handler;
        }
    }
}

public class OSNotificationOpenedResult { }
