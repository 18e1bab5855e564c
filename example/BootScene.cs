// The host's part for the boot scene: the objects SplashScreenManager's fields need and the "UI General" prefab.
using GARRETRA;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    public class BootScene
    {
        public const string Name = "SplashScreen";
        public const string Quotes = "- Senyum itu sedekah.\n- Kebersihan sebagian dari iman.\n- Sayangi yang muda, hormati yang tua.\n";

        public SplashScreenManager Splash;
        public GameObject OutDatedPanel;
        public GameObject MaintenancePanel;
        public Text MaintenanceMessage;

        /// <summary>Puts the prefabs and assets the boot path loads through Resources.</summary>
        public static void AddResources()
        {
            Resources.Add("UI General", UIGeneralPrefab());
            Resources.Add("UI/UI Setting", UISettingPrefab());
            Resources.Add("Audio/SFX/select", AudioClip.Create("select", 0.2f));
        }

        /// <summary>Builds the boot scene each time it loads again, as the engine loads its objects.</summary>
        public static void BuildOnLoad()
        {
            SceneManager.sceneLoaded += (scene, mode) => { if (scene.name == Name) Build(); };
        }

        /// <summary>Builds the boot scene's objects and lets them run.</summary>
        public static BootScene Build()
        {
            AddResources();
            var scene = new BootScene();

            Host.EventSystem();

            var canvas = Host.Root("Canvas");
            Host.Add<Canvas>(canvas);
            Host.Add<CanvasScaler>(canvas);
            scene.OutDatedPanel = Host.Child(canvas.transform, "Outdated Panel");
            var updateBtn = Host.Button(scene.OutDatedPanel.transform, "Update Button");
            scene.MaintenancePanel = Host.Child(canvas.transform, "Maintenance Panel");
            scene.MaintenanceMessage = Host.Text(scene.MaintenancePanel.transform, "Message");
            var exitBtn = Host.Button(scene.MaintenancePanel.transform, "Exit Button");

            var splash = Host.Root("Splash Screen Manager");
            Host.Add<VersionManager>(splash);
            Host.Add<OneSignalManager>(splash);
            scene.Splash = Host.Add<SplashScreenManager>(splash,
                "_outDatedPanel", scene.OutDatedPanel, "_maintenancePanel", scene.MaintenancePanel,
                "_updateBtn", updateBtn, "_forceExitBtn", exitBtn, "_maintenanceMessage", scene.MaintenanceMessage);

            canvas.SetActive(true);
            splash.SetActive(true);
            return scene;
        }

        /// <summary>The shared UI: exit popup, connection dialog, loading screen, play reminder.</summary>
        public static GameObject UIGeneralPrefab()
        {
            var root = Engine.Prefab("UI General");
            var holder = Host.Child(root.transform, "UI Holder");

            var exit = Host.Child(root.transform, "Exit");
            var exitPanel = Host.Child(exit.transform, "Panel");
            Host.Add<UIExit>(exit, "_panel", exitPanel,
                "_titleText", Host.Text(exitPanel.transform, "Title"), "_messageText", Host.Text(exitPanel.transform, "Message"),
                "_confirmExitBtn", Host.Button(exitPanel.transform, "Confirm"), "_cancelExitBtn", Host.Button(exitPanel.transform, "Cancel"));

            var connection = Host.Child(root.transform, "Connection");
            var connectionPanel = Host.Child(connection.transform, "Panel");
            Host.Add<ConnectionManager>(connection, "_panel", connectionPanel,
                "_retryBtn", Host.Button(connectionPanel.transform, "Retry"), "_closeBtn", Host.Button(connectionPanel.transform, "Close"));

            var loading = Host.Child(root.transform, "Loading");
            var loadingPanel = Host.Child(loading.transform, "Panel");
            Host.Add<SceneLoader>(loading, "_loadingPanel", loadingPanel,
                "_quoteHolder", Host.Text(loadingPanel.transform, "Quote"), "_quotesRawData", new TextAsset(Quotes),
                "_copyrightText", Host.Text(loadingPanel.transform, "Copyright"), "_timer", Host.Add<Timer>(loading));

            var reminder = Host.Child(root.transform, "Reminder");
            Host.Add<PlayReminder>(reminder, "_holder", holder.transform, "_timer", Host.Add<Timer>(reminder),
                "_firstDuration", 1800f, "_secondReminder", 900f, "_UIReminder", UISelamatPrefab());

            var achievement = Host.Add<AchievementMenuManager>(Host.Child(root.transform, "Achievement"));
            Host.Add<UIGeneral>(root, "_UIHolder", holder.transform, "_exit", exit.GetComponent<UIExit>(),
                "_connection", connection.GetComponent<ConnectionManager>(), "_loading", loading.GetComponent<SceneLoader>(),
                "_reminder", reminder.GetComponent<PlayReminder>(), "_achievement", achievement,
                "_energiKebaikanHolder", holder.transform, "_energiKebaikanPrefab", UIEnergiKebaikanPrefab());
            return root;
        }

        public static UISelamat UISelamatPrefab()
        {
            var root = Host.Prefab("UI Selamat");
            return Host.Add<UISelamat>(root, "_icon", Host.Add<Image>(Host.Child(root.transform, "Icon")),
                "_messageText", Host.Text(root.transform, "Message"), "_closeBtn", Host.Button(root.transform, "Close"));
        }

        public static UIEnergiKebaikan UIEnergiKebaikanPrefab()
        {
            var root = Host.Prefab("UI Energi Kebaikan");
            return Host.Add<UIEnergiKebaikan>(root, "_energiKebaikanText", Host.Text(root.transform, "Energi"),
                "_currentEnergiKebaikanText", Host.Text(root.transform, "Total"), "_closeBtn", Host.Button(root.transform, "Close"));
        }

        /// <summary>The settings popup: an animator-driven panel with BGM, SFX, auto dialog and credit buttons.</summary>
        public static GameObject UISettingPrefab()
        {
            var root = Host.Prefab("UI Setting");
            var animator = Host.Add<Animator>(root);
            Host.Add<PopupAnimator>(root, "_anim", animator);
            Host.Add<AnimationEventBroadcaster>(root);
            var credit = Host.Child(root.transform, "Credit");
            var scroll = Host.Add<ScrollRect>(credit, "m_Content", Host.Child(credit.transform, "Content").transform);
            Host.Add<UISetting>(root, "_backBtn", Host.Button(root.transform, "Back"), "_creditBtn", Host.Button(root.transform, "Credit Button"),
                "_closeCreditBtn", Host.Button(credit.transform, "Close Credit"), "_creditPanel", credit, "_scrollRect", scroll,
                "_BGMBtn", Host.Button(root.transform, "BGM"), "_onBGMSprite", new Sprite { name = "bgm on" }, "_offBGMSprite", new Sprite { name = "bgm off" },
                "_SFXBtn", Host.Button(root.transform, "SFX"), "_onSFXSprite", new Sprite { name = "sfx on" }, "_offSFXSprite", new Sprite { name = "sfx off" },
                "_autoDialogBtn", Host.Button(root.transform, "Auto Dialog"),
                "_onAutoDialogSprite", new Sprite { name = "auto on" }, "_offAUtoDialogSprite", new Sprite { name = "auto off" });
            return root;
        }
    }
}
