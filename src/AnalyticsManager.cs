using com.kleberswf.lib.core;
using UnityEngine;

namespace GARRETRA
{
    /// <summary>
    /// Records what the player does for the analytics service; here each event goes to the log.
    /// </summary>
    public class AnalyticsManager : Singleton<AnalyticsManager>
    {
        public void CurrentPage(string pageName)
        {
            LogEvent("current_page", pageName);
        }

        private void LogEvent(string eventName, string value)
        {
            Debug.LogFormat("Analytics {0}: {1}", eventName, value);
        }
    }
}
