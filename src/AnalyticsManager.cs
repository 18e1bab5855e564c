/*
 * Turns each player action into a named analytics event with one text value, and sends every event
 * through LogEvent to the Unity log. For example, StoryProgress("E1", "S2") logs "Analytics
 * story_progress: E1/S2". The class is reached as the one shared instance that Singleton provides.
 */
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

        public void StoryProgress(string episodeId, string sceneName)
        {
            // The episode id and the scene name are joined with "/" into the event's single value.
            LogEvent("story_progress", episodeId + "/" + sceneName);
        }

        public void PlayMiniGameGrinding(string miniGameId)
        {
            LogEvent("play_minigame_grinding", miniGameId);
        }

        public void PlayComic(string comicName)
        {
            LogEvent("play_comic", comicName);
        }

        public void AfterEpisode(string nextContent)
        {
            LogEvent("after_episode", nextContent);
        }

        public void MiniGameGrindingCompleted(string miniGameId)
        {
            LogEvent("minigame_grinding_completed", miniGameId);
        }

        public void Click(string buttonName)
        {
            LogEvent("click", buttonName);
        }

        public void ClickBanner(string bannerName)
        {
            LogEvent("click_banner", bannerName);
        }

        public void ClickShopButton(string shopName)
        {
            LogEvent("click_shop", shopName);
        }

        public void OpenSemangatMessage()
        {
            // This event carries no value of its own, so an empty string is logged after the
            // colon.
            LogEvent("open_semangat_message", string.Empty);
        }

        /// <summary>
        /// Every public method ends here, so a different analytics sink only needs this one method
        /// changed.
        /// </summary>
        private void LogEvent(string eventName, string value)
        {
            Debug.LogFormat("Analytics {0}: {1}", eventName, value);
        }
    }
}
