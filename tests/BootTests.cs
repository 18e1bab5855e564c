/*
 * Checks startup and the shared UI it brings up. The first start wipes saved PlayerPrefs, and the
 * server version check leads to the main menu, the update panel, the maintenance panel or the
 * connection dialog. Further tests cover the loading screen, the settings toggle, the play
 * reminder and push setup. Tests build the boot scene or only its resources, step simulated time
 * with Engine.Run and RunUntil, and assert on panels, scene names and preferences. Engine.Reset
 * stands for a fresh start that keeps saved preferences.
 */
using System.IO;
using System.Linq;
using com.kleberswf.lib.core;
using Example;
using GameServerStandIn;
using GARRETRA;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class BootTests : GameTest
    {
        [Fact]
        public void FirstStartWipesSavedSettingsOnceKeepingGuestModeAndReviewStatus()
        {
            // These values are saved before the first start. Only GuestMode and ReviewStatus
            // should survive the wipe.
            PlayerPrefs.SetInt("GuestMode", 0);
            PlayerPrefs.SetInt("ReviewStatus", 1);
            PlayerPrefs.SetString("SessionId", "old session");
            PlayerPrefs.Save();
            Engine.Reset(BootScene.Name);

            BootScene.Build();
            Engine.Reset(BootScene.Name); // a new start reads what the first one saved
            Assert.False(PlayerPrefs.HasKey("SessionId"));
            // A default of -1 marks a missing key. ResetData becomes 1, and the stored 0 and 1 are
            // kept.
            Assert.Equal(new[] { 1, 0, 1 }, new[] { "ResetData", "GuestMode", "ReviewStatus" }.Select(k => PlayerPrefs.GetInt(k, -1)));

            // ResetData is already set, so a later start must not wipe again, and this session id
            // survives.
            PlayerPrefs.SetString("SessionId", "new session");
            PlayerPrefs.Save();
            BootScene.Build();
            Assert.Equal("new session", PlayerPrefs.GetString("SessionId"));
        }

        [Fact]
        public void FirstStartWithNothingStoredDefaultsToGuestModeAndNoReview()
        {
            BootScene.Build();
            Assert.Equal(new[] { 1, 1, 0 }, new[] { "ResetData", "GuestMode", "ReviewStatus" }.Select(k => PlayerPrefs.GetInt(k, -1)));
        }

        [Fact]
        public void CurrentVersionLoadsMainMenuThroughTheLoadingScreen()
        {
            var boot = BootScene.Build();
            // The loading screen comes up while the boot scene is still active, and the main menu
            // follows within five seconds.
            Assert.True(Engine.RunUntil(() => Singleton<UIGeneral>.Instance.Loading.IsLoading, 2f));
            Assert.Equal(BootScene.Name, SceneManager.GetActiveScene().name);
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu", 5f));
            Assert.False(boot.OutDatedPanel.activeSelf);
        }

        [Fact]
        public void OlderVersionOpensTheUpdatePanel()
        {
            // This app version is below the one the server reports. Five further seconds with no
            // scene loaded show that the update panel halts startup.
            Application.version = "1.1.2";
            var boot = BootScene.Build();
            Assert.True(Engine.RunUntil(() => boot.OutDatedPanel.activeSelf, 2f));
            Engine.Run(5f);
            Assert.Empty(SceneManager.LoadedScenes);
        }

        [Fact]
        public void MaintenanceModeShowsTheServersMessage()
        {
            ServeVersionCheck("{\"version\":\"1.1.3\",\"maintenance\":true,\"maintenance_message\":\"Sedang perbaikan\"}");
            var boot = BootScene.Build();
            Assert.True(Engine.RunUntil(() => boot.MaintenancePanel.activeSelf, 2f));
            Assert.Equal("Sedang perbaikan", boot.MaintenanceMessage.text);
            // The update panel stays hidden while maintenance is on.
            Assert.False(boot.OutDatedPanel.activeSelf);
        }

        [Fact]
        public void NoAnswerOpensTheConnectionDialogAndRetryChecksAgain()
        {
            // With the server offline, the version check gets no answer and the connection dialog
            // opens.
            GameServer.Online = false;
            BootScene.Build();
            var connection = Singleton<UIGeneral>.Instance.Connection;
            var dialog = Host.Get<GameObject>(connection, "_panel");
            Assert.True(Engine.RunUntil(() => dialog.activeSelf, 2f));

            GameServer.Online = true;
            Host.Tap(Host.Get<Button>(connection, "_retryBtn"));
            // The retry tap hides the dialog at once. With the server back, the repeated check
            // reaches the main menu.
            Assert.False(dialog.activeSelf);
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu", 5f));
        }

        [Fact]
        public void LoadingScreenShowsAQuoteWaitsItsMinimumTimeThenLoadsTheScene()
        {
            BootScene.AddResources();
            var loading = Singleton<UIGeneral>.Instance.Loading;
            var panel = Host.Get<GameObject>(loading, "_loadingPanel");

            loading.LoadScene("Story");
            Assert.True(panel.activeSelf);
            // The shown quote must equal one line of Quotes with "- " removed.
            Assert.Contains(Host.Get<Text>(loading, "_quoteHolder").text, BootScene.Quotes.Replace("- ", "").Split('\n'));
            // No scene loads in the first 2.5 seconds, but one does within the next second, which
            // bounds the minimum loading time.
            Engine.Run(2.5f);
            Assert.Empty(SceneManager.LoadedScenes);
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Story", 1f));

            loading.CloseLoadingPanel();
            Assert.False(panel.activeSelf);
            Assert.False(loading.IsLoading);
        }

        [Fact]
        public void SettingsPanelSavesAutoDialogOnAndOff()
        {
            BootScene.AddResources();
            Singleton<UIGeneral>.Instance.OpenSettingPanel(false);
            var setting = Object.FindObjectOfType<UISetting>();
            var autoDialog = Host.Get<Button>(setting, "_autoDialogBtn");

            // The first tap turns auto dialog on and saves 1, which the restart still reads.
            Host.Tap(autoDialog);
            Assert.True(Singleton<GameData>.Instance.AutoDialog);
            Engine.Reset(BootScene.Name);
            Assert.Equal(1, PlayerPrefs.GetInt("AutoDialog"));

            BootScene.AddResources();
            Singleton<UIGeneral>.Instance.OpenSettingPanel(true);
            Host.Tap(Host.Get<Button>(Object.FindObjectOfType<UISetting>(), "_autoDialogBtn"));
            Assert.Equal(0, PlayerPrefs.GetInt("AutoDialog"));
            Assert.False(Singleton<GameData>.Instance.AutoDialog);
        }

        [Fact]
        public void StartGameLoadsTheStoryScene()
        {
            var go = new GameObject("Start Screen");
            go.AddComponent<StartScreen>().StartGame();
            Engine.Frame();
            Assert.Equal("Story", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void PlayReminderShowsAfterTheFirstDurationThenEverySecondDurationPausingAnEpisode()
        {
            BootScene.AddResources();
            var reminder = Singleton<UIGeneral>.Instance.Reminder;
            Host.Set(reminder, "_firstDuration", 3f);
            Host.Set(reminder, "_secondReminder", 2f);
            reminder.CanOpenReminder = true;
            Singleton<GameData>.Instance.CurrentSceneType = SceneType.PointAndClick;
            System.Func<UISelamat> popup = () => Object.FindObjectOfType<UISelamat>();

            // The first reminder appears between 2.9 and 3.1 seconds and pauses play by setting
            // timeScale to 0.
            Engine.Run(2.9f);
            Assert.Null(popup());
            Engine.Run(0.2f);
            Assert.Equal("Kamu sudah terlalu lama bermain, istirahat dulu yuk!", Host.Get<Text>(popup(), "_messageText").text);
            Assert.Equal(0f, Time.timeScale);

            // Five seconds pass with the popup open. The next popup still comes only about two
            // seconds after the close, so the second interval counts from the close.
            Engine.Run(5f);
            Host.Tap(Host.Get<Button>(popup(), "_closeBtn"));
            // One frame lets the closed popup be destroyed before the lookup.
            Engine.Frame();
            Assert.Null(popup());
            Assert.Equal(1f, Time.timeScale);
            Engine.Run(1.9f);
            Assert.Null(popup());
            Engine.Run(0.2f);
            Assert.NotNull(popup());
        }

        [Fact]
        public void TheBootSceneStartsPushNotificationsWithTheAppIdAndItsHandlerTakesAnOpenedOne()
        {
            BootScene.Build();
            Engine.Frame();
            // After a frame, the boot scene has passed its app id to OneSignal, and the handler
            // accepts an opened notification.
            Assert.Equal("YOUR_ONESIGNAL_APP_ID", OneSignal.AppId);
            Assert.True(OneSignal.OpenNotification(new OSNotificationOpenedResult()));
        }
    }
}
