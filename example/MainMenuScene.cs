// The host's part for the main menu scene: the objects MainMenuManager's fields need, its menu parts, the popups it loads through Resources, and the content the server publishes.
using GameServerStandIn;
using GARRETRA;
using GARRETRA.MiniGame;
using GARRETRA.Utility;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    public class MainMenuScene
    {
        public const string Name = "MainMenu";

        /// <summary>
        /// Two seasons as the server publishes them: the first with two arcs (the first is the
        /// introduction, open to guests; its first episode holds a comic), the second with one.
        /// </summary>
        public const string Content = @"{
  ""Seasons"": [
    { ""MongoId"": ""season1"", ""Title"": ""Musim Pertama"", ""Arcs"": [ ""arc1"", ""arc2"" ] },
    { ""MongoId"": ""season2"", ""Title"": ""Musim Kedua"", ""Arcs"": [ ""arc3"" ] } ],
  ""Arcs"": [
    { ""Id"": ""Perkenalan"", ""MongoId"": ""arc1"", ""Title"": ""Perkenalan"", ""Kode"": ""01"", ""Episodes"": [
      { ""Id"": ""Perkenalan_Malik dan Gota"", ""EpisodeId"": ""ep1"", ""Title"": ""Malik dan Gota"", ""EpisodeNumber"": 1, ""SceneNames"": [ ""Perkenalan 1"", ""Perkenalan 2"" ],
        ""MiniGames"": [ { ""MongoId"": ""m-simon"", ""Id"": ""simon-says"", ""Title"": ""Simon Says"", ""SceneName"": ""SimonSays"", ""MainIdentifier"": ""SimonSays"", ""ConfigurationIdentifier"": ""Level 1"" },
          { ""MongoId"": ""m-crane"", ""Id"": ""crane"", ""Title"": ""Crane"", ""SceneName"": ""Crane"", ""IsPremium"": true } ],
        ""Comic"": { ""Id"": ""Perkenalan"", ""SceneName"": ""Comic Perkenalan"", ""Online"": true } },
      { ""Id"": ""Perkenalan_Rumah Malik"", ""EpisodeId"": ""ep2"", ""Title"": ""Rumah Malik"", ""EpisodeNumber"": 2, ""SceneNames"": [ ""Rumah Malik 1"" ] } ] },
    { ""Id"": ""Berbagi"", ""MongoId"": ""arc2"", ""Title"": ""Berbagi"", ""Kode"": ""02"", ""Episodes"": [
      { ""Id"": ""Berbagi_Kue"", ""EpisodeId"": ""ep3"", ""Title"": ""Kue untuk Tetangga"", ""EpisodeNumber"": 1, ""SceneNames"": [ ""Berbagi 1"" ] } ] },
    { ""Id"": ""Sabar"", ""MongoId"": ""arc3"", ""Title"": ""Sabar"", ""Kode"": ""03"", ""Episodes"": [
      { ""Id"": ""Sabar_Hujan"", ""EpisodeId"": ""ep4"", ""Title"": ""Hujan"", ""EpisodeNumber"": 1, ""Online"": true, ""SceneNames"": [ ""Sabar 1"" ] } ] } ],
  ""Characters"": [ { ""Id"": ""Malik"", ""Name"": ""Malik"" } ]
}";

        public MainMenuManager Manager;
        public Animator Transition;
        public AnimationEventBroadcaster TransitionEvents;
        public Button PlayButton;
        public GameObject GoodbyePanel;
        public RectTransform LoginHolder;
        public EpisodeWorldManager EpisodeWorld;
        public GameObject IdHolder;
        public ParentMessageManager ParentMessages;

        /// <summary>Builds the menu each time the MainMenu scene loads, as the engine loads its objects.</summary>
        public static void BuildOnLoad(System.Action<MainMenuScene> built = null)
        {
            SceneManager.sceneLoaded += (scene, mode) =>
            {
                if (scene.name != Name) return;
                var menu = Build();
                if (built != null) built(menu);
            };
        }

        /// <summary>Puts the popups the menu loads through Resources.</summary>
        public static void AddResources()
        {
            BootScene.AddResources();
            Resources.Add("UI/UI Selamat", BootScene.UISelamatPrefab().gameObject);
            Resources.Add("UI/UI Info", InfoPrefab().gameObject);
            Resources.Add("UI/UI Confirm", ConfirmPrefab().gameObject);
            Resources.Add("UI/UI Parental Gate", Popup<UIParentalGate>("UI Parental Gate", (root, ui) => Host.Fields(ui,
                "_questionText", Host.Text(root.transform, "Question"), "_answerInput", Input(root, "Answer"),
                "_okBtn", Host.Button(root.transform, "OK"), "_closeBtn", Host.Button(root.transform, "Close"))).gameObject);
            Resources.Add("UI/UI Login", Popup<UILogin>("UI Login", (root, ui) => Host.Fields(ui,
                "_emailInput", Input(root, "Email"), "_passwordInput", Input(root, "Password"), "_okBtn", Host.Button(root.transform, "OK"),
                "_lupaKataSandiBtn", Host.Button(root.transform, "Lupa Kata Sandi"), "_googleLoginBtn", Host.Button(root.transform, "Google"))).gameObject);
            Resources.Add("UI/UI Purchasing", Popup<UIPurchasing>("UI Purchasing", (root, ui) => Host.Fields(ui,
                "_buyBtn", Host.Button(root.transform, "Buy"), "_closeBtn", Host.Button(root.transform, "Close"), "_productId", "season2")).gameObject);
            Resources.Add("UI/UI Change Name", InputNamePrefab("UI Change Name").gameObject);
            Resources.Add("UI/UI Forgot Password", Popup<UIForgotPassword>("UI Forgot Password", (root, ui) => Host.Fields(ui,
                "_emailInput", Input(root, "Email"), "_confirmBtn", Host.Button(root.transform, "OK"))).gameObject);
            Resources.Add("UI/UI Contact Us", Popup<UIContactUs>("UI Contact Us", (root, ui) => Host.Fields(ui,
                "_emailBtn", Host.Button(root.transform, "Email"), "_closeBtn", Host.Button(root.transform, "Close"))).gameObject);
            Resources.Add("UI/UI Email Feedback", Popup<UIEmailFeedback>("UI Email Feedback", (root, ui) => Host.Fields(ui, "_messageInput", Input(root, "Message"),
                "_sendBtn", Host.Button(root.transform, "Send"), "_closeBtn", Host.Button(root.transform, "Close"), "_address", "halo@contoh.id")).gameObject);
            Resources.Add("UI/UI Ask Review", Popup<UIAskReview>("UI Ask Review", (root, ui) => Host.Fields(ui, "_yesBtn", Host.Button(root.transform, "Yes"),
                "_noBtn", Host.Button(root.transform, "No"), "_storeUrl", "market://details?id=contoh")).gameObject);
        }

        /// <summary>Builds the scene's objects and lets them run.</summary>
        public static MainMenuScene Build()
        {
            AddResources();
            var scene = new MainMenuScene();
            Host.EventSystem();

            var canvas = Host.Root("Canvas");
            var uiCanvas = Host.Add<Canvas>(canvas);
            scene.LoginHolder = Host.Child(canvas.transform, "Login Holder").GetComponent<RectTransform>();
            scene.GoodbyePanel = Host.Child(canvas.transform, "Goodbye", false);
            scene.PlayButton = Host.Button(canvas.transform, "Play");
            scene.IdHolder = Host.Child(canvas.transform, "Id Holder", false);
            Host.Text(scene.IdHolder.transform, "Name");

            var menu = Host.Root("Main Menu Manager");
            scene.Transition = Host.Add<Animator>(menu);
            scene.TransitionEvents = Host.Add<AnimationEventBroadcaster>(menu);
            scene.EpisodeWorld = EpisodeWorldPart(canvas);

            var energi = Host.Child(canvas.transform, "Energi Kebaikan");
            Host.Add<ScoreView>(energi, "_scoreText", Host.Text(energi.transform, "Score"));
            Host.Add<DefaultScoreView>(energi);

            var parentMenu = Host.Add<ParentMenuManager>(Host.Child(canvas.transform, "Parent Menu", false),
                "_loginButton", Host.Button(canvas.transform, "Login"), "_logoutButton", Host.Button(canvas.transform, "Logout"),
                "_inputVoucherPrefab", InputNamePrefab("UI Input Voucher"), "_holder", scene.LoginHolder);
            parentMenu.gameObject.SetActive(true);

            var burger = Host.Child(canvas.transform, "Burger Menu");
            var burgerMenu = Host.Add<BurgerMenuController>(burger, "_kodeVoucherButton", Host.Button(burger.transform, "Kode Voucher"),
                "_storeButton", Host.Button(burger.transform, "Store"), "_announcementButton", Host.Button(burger.transform, "Announcement"),
                "_inListSettingButton", Host.Button(burger.transform, "Setting"), "_contactSelectButton", Host.Button(burger.transform, "Contact"),
                "_closeButton", Host.Button(burger.transform, "Close"));

            MenuParts(canvas, scene.LoginHolder);
            scene.ParentMessages = ParentMessageParts(canvas, scene.LoginHolder);

            var sprites = new Sprite[Constants.MaxMiniGameGrindingStar + 1];
            for (int i = 0; i < sprites.Length; i++) sprites[i] = new Sprite { name = i + " star" };
            scene.Manager = Host.Add<MainMenuManager>(menu,
                "_goodbyePanel", scene.GoodbyePanel, "_playButton", scene.PlayButton,
                "_backInEpisodeSelectionButton", Host.Button(canvas.transform, "Back In Episode Selection"),
                "_settingButton", Host.Button(canvas.transform, "Setting"), "_storeButton", Host.Button(canvas.transform, "Store"),
                "_backInMainMenuButton", Host.Button(canvas.transform, "Back In Main Menu"),
                "_bukitRenderer", Host.Add<Image>(Host.Child(canvas.transform, "Bukit")), "_idHolder", scene.IdHolder,
                "_mainMenuItemSlider", Slider(canvas), "_floatingTextEffectPrefab", FloatingTextPrefab(),
                "_UIInfo", InfoPrefab(), "_UISelectSeasonPrefab", SelectSeasonPrefab(), "_UISeasonItemPrefab", SeasonItemPrefab(),
                "_UIKadoPrefab", KadoPrefab(), "_UINewSeasonPrefab", NewSeasonPrefab(),
                "_menuTransitionAnim", scene.Transition, "_succcessIcon", new Sprite { name = "success" },
                "_freeBukit", new Sprite { name = "free bukit" }, "_vipBukit", new Sprite { name = "vip bukit" }, "_miniGameStars", sprites,
                "_mainMenuAnimationEventBroadcaster", scene.TransitionEvents, "_episodeWorldManager", scene.EpisodeWorld,
                "_UICanvas", uiCanvas, "_fadeScreen", FadePrefab(), "_energiKebaikan", energi.GetComponent<DefaultScoreView>(),
                "_vip", Host.Child(canvas.transform, "VIP"), "_nonVip", Host.Child(canvas.transform, "Non VIP"),
                "_parentMenuManager", parentMenu, "_smsTimer", Host.Add<Timer>(menu), "_UILoginHolder", scene.LoginHolder,
                "_UISelectChildPrefab", SelectChildPrefab(), "_burgerMenuController", burgerMenu);
            Host.Button(scene.IdHolder.transform, "Change Name").onClick.AddListener(scene.Manager.OpenChangeNamePanel);

            canvas.SetActive(true);
            menu.SetActive(true);
            return scene;
        }

        /// <summary>Seeds the server with the published content.</summary>
        public static void SeedServer()
        {
            GameServer.PublishedArcs = Content;
        }

        private static InputField Input(GameObject parent, string name) { return Host.Add<InputField>(Host.Child(parent.transform, name)); }

        private static T Popup<T>(string name, System.Action<GameObject, T> fields) where T : Component
        {
            var root = Host.Prefab(name);
            var ui = root.AddComponent<T>();
            fields(root, ui);
            return ui;
        }

        private static UIInfo InfoPrefab()
        {
            return Popup<UIInfo>("UI Info", (root, ui) => Host.Fields(ui, "_messageText", Host.Text(root.transform, "Message"), "_closeBtn", Host.Button(root.transform, "Close")));
        }

        /// <summary>The confirmation popup prefab (a message, yes and no), as the menu and an episode hold it.</summary>
        public static UIConfirm ConfirmPrefab()
        {
            return Popup<UIConfirm>("UI Confirm", (root, ui) => Host.Fields(ui, "_messageText", Host.Text(root.transform, "Message"),
                "_yesBtn", Host.Button(root.transform, "Yes"), "_noBtn", Host.Button(root.transform, "No")));
        }

        private static UIInputName InputNamePrefab(string name)
        {
            return Popup<UIInputName>(name, (root, ui) => Host.Fields(ui, "_nameInput", Input(root, "Input"), "_lanjutBtn", Host.Button(root.transform, "Lanjut")));
        }

        private static UISelectChild SelectChildPrefab()
        {
            var child = Host.Prefab("Child Button");
            Host.Text(child.transform, "Name");
            var button = Host.Add<Button>(child, "m_TargetGraphic", Host.Add<Image>(child));
            return Popup<UISelectChild>("UI Select Child", (root, ui) => Host.Fields(ui, "_childButtonPrefab", button, "_holder", Host.Child(root.transform, "Holder").GetComponent<RectTransform>()));
        }

        private static GameObject FloatingTextPrefab()
        {
            var root = Host.Prefab("Floating Text");
            Host.Text(root.transform, "Text");
            return root;
        }

        private static FadeScreenCanvas FadePrefab()
        {
            return Popup<FadeScreenCanvas>("Fade Screen", (root, ui) => Host.Fields(ui, "_fadeImage", Host.Add<Image>(Host.Child(root.transform, "Image"))));
        }

        private static UISelectSeason SelectSeasonPrefab()
        {
            var root = Host.Prefab("UI Select Season");
            Host.Add<PopupAnimator>(root, "_anim", Host.Add<Animator>(root));
            Host.Add<AnimationEventBroadcaster>(root);
            return Host.Add<UISelectSeason>(root, "_backBtn", Host.Button(root.transform, "Back"),
                "_itemListScrollRect", Scroll(root, "Seasons"), "_specialItemListScrollRect", Scroll(root, "Special Seasons"),
                "_notAvailableText", Host.Child(root.transform, "Not Available"));
        }

        public static ScrollRect Scroll(GameObject parent, string name)
        {
            var go = Host.Child(parent.transform, name);
            return Host.Add<ScrollRect>(go, "m_Content", Host.Child(go.transform, "Content").GetComponent<RectTransform>());
        }

        private static UISeasonItem SeasonItemPrefab()
        {
            return Popup<UISeasonItem>("UI Season Item", (root, ui) => Host.Fields(ui, "_button", Host.Add<Button>(root, "m_TargetGraphic", Host.Add<Image>(root)),
                "_background", root.GetComponent<Image>(), "_icon", Host.Add<Image>(Host.Child(root.transform, "Icon")),
                "_titleBg", Host.Add<Image>(Host.Child(root.transform, "Title Bg")), "_numberBg", Host.Add<Image>(Host.Child(root.transform, "Number Bg")),
                "_titleText", Host.Text(root.transform, "Title"), "_numberText", Host.Text(root.transform, "Number"),
                "_lockIcon", Host.Child(root.transform, "Lock")));
        }

        private static UIKado KadoPrefab()
        {
            return Popup<UIKado>("UI Kado", (root, ui) =>
            {
                Host.Add<AnimationEventBroadcaster>(root);
                Host.Fields(ui, "_kadoBtn", Host.Button(root.transform, "Kado"), "_anim", Host.Add<Animator>(root));
            });
        }

        private static UINewSeason NewSeasonPrefab()
        {
            return Popup<UINewSeason>("UI New Season", (root, ui) => Host.Fields(ui, "_icon", Host.Add<Image>(Host.Child(root.transform, "Icon")),
                "_titleText", Host.Text(root.transform, "Title"), "_arcsText", Host.Text(root.transform, "Arcs"), "_closeBtn", Host.Button(root.transform, "Close")));
        }

        private static LoopItemSlider Slider(GameObject canvas)
        {
            var go = Host.Child(canvas.transform, "Main Menu Slider", false);
            var items = new RectTransform[4];
            string[] names = { "Story", "Mini Games", "AR", "Comics" };
            for (int i = 0; i < items.Length; i++)
            {
                var item = Host.Prefab(names[i]);
                Host.Add<Button>(item, "m_TargetGraphic", Host.Add<Image>(item));
                items[i] = item.GetComponent<RectTransform>();
            }
            var slider = Host.Add<LoopItemSlider>(go, "_listHolder", Host.Child(go.transform, "List").GetComponent<RectTransform>(), "_buttons", items,
                "_scrollRect", Host.Add<ScrollRect>(go), "_onEndDrag", Host.Add<UnityEngine.EventSystems.EventTrigger>(go),
                "_next", Host.Button(go.transform, "Next"), "_prev", Host.Button(go.transform, "Prev"));
            Host.Add<MainMenuLoopItemViewer>(go, "_loopSlider", slider, "_scale", new RangeValueFloat(0.8f, 1f));
            go.SetActive(true);
            return slider;
        }

        private static EpisodeWorldManager EpisodeWorldPart(GameObject canvas)
        {
            var go = Host.Child(canvas.transform, "Episode World", false);
            var episode = Host.Prefab("UI Episode Item");
            var stars = Host.Child(episode.transform, "Stars");
            Host.Add<UIEpisodeItem>(episode, "_button", Host.Add<Button>(episode, "m_TargetGraphic", Host.Add<Image>(episode)),
                "_numberText", Host.Text(episode.transform, "Number"), "_lockIcon", Host.Child(episode.transform, "Lock"),
                "_newMark", Host.Child(episode.transform, "New"), "_starHolder", stars, "_starText", Host.Text(stars.transform, "Count"),
                "_anim", Host.Add<Animator>(episode));
            var world = Host.Child(go.transform, "World UI");
            var worldUI = Host.Add<PopupAnimator>(world, "_anim", Host.Add<Animator>(world));
            var manager = Host.Add<EpisodeWorldManager>(go, "_worldHolder", Host.Child(world.transform, "World").GetComponent<RectTransform>(),
                "_UIEpisodeItemPrefab", episode.GetComponent<UIEpisodeItem>(), "_pion", Host.Child(world.transform, "Pion").GetComponent<RectTransform>(),
                "_anim", Host.Add<Animator>(go), "_UIEpisodeWorld", worldUI);
            go.SetActive(true);
            return manager;
        }

        /// <summary>The download dialog, the error message and the menus that open over the main menu.</summary>
        private static void MenuParts(GameObject canvas, RectTransform holder)
        {
            var download = Host.Child(canvas.transform, "Download Content");
            var panel = Host.Child(download.transform, "Panel", false);
            Host.Add<UIDownloadContent>(download, "_initialPanel", Host.Child(download.transform, "Initial"), "_panel", panel,
                "_titleText", Host.Text(panel.transform, "Title"), "_progressBar", Host.Add<Slider>(Host.Child(panel.transform, "Progress")),
                "_progressText", Host.Text(panel.transform, "Progress Text"), "_closeBtn", Host.Button(panel.transform, "Close"));

            var error = Host.Child(canvas.transform, "Error Message");
            var errorPanel = Host.Child(error.transform, "Panel", false);
            Host.Add<UIErrorMessage>(error, "_panel", errorPanel, "_messageText", Host.Text(errorPanel.transform, "Message"),
                "_closeBtn", Host.Button(errorPanel.transform, "Close"));

            var item = Host.Prefab("UI Mini Game Item");
            Host.Add<UIMiniGameItem>(item, "_button", Host.Add<Button>(item, "m_TargetGraphic", Host.Add<Image>(item)),
                "_titleText", Host.Text(item.transform, "Title"), "_star", Host.Add<Image>(Host.Child(item.transform, "Star")),
                "_starText", Host.Text(item.transform, "Star Count"), "_lockIcon", Host.Child(item.transform, "Lock"), "_anim", Host.Add<Animator>(item));
            var miniGames = Popup<UIMiniGameMenu>("UI Mini Game Menu", (root, ui) => Host.Fields(ui, "_scrollRect", Scroll(root, "List"), "_backBtn", Host.Button(root.transform, "Back")));
            var stars = new Sprite[Constants.MaxMiniGameGrindingStar + 1];
            for (int i = 0; i < stars.Length; i++) stars[i] = new Sprite { name = i + " star" };
            Host.Add<MiniGameMenuManager>(Host.Child(canvas.transform, "Mini Game Menu"), "_menuPrefab", miniGames,
                "_holder", holder, "_UIMiniGameItemPrefab", item.GetComponent<UIMiniGameItem>(), "_starSprites", stars);

            Host.Add<ComicMenuManager>(Host.Child(canvas.transform, "Comic Menu"), "_menuPrefab", Popup<UIMiniGameMenu>("UI Comic", (root, ui) => Host.Fields(ui, "_scrollRect", Scroll(root, "List"), "_backBtn", Host.Button(root.transform, "Back"))),
                "_holder", holder, "_UIComicItemPrefab", item.GetComponent<UIMiniGameItem>());
            Host.Add<EnsiklopediaMenuManager>(Host.Child(canvas.transform, "Ensiklopedia Menu"), "_menuPrefab", Popup<UIPopup>("UI Ensiklopedia", (r, u) => { }), "_holder", holder);
            Host.Add<KoleksiMenuManager>(Host.Child(canvas.transform, "Koleksi Menu"), "_menuPrefab", Popup<UIPopup>("UI Koleksi", (r, u) => { }), "_holder", holder);
            Host.Add<AnnouncementCenterManager>(Host.Child(canvas.transform, "Announcement Center"), "_UIPrefab", AnnouncementPrefab(), "_holder", holder);
        }

        private static UIAnnouncementCenterPopup AnnouncementPrefab()
        {
            var root = Host.Prefab("UI Announcement Center");
            Host.Add<UIPopup>(root);
            var tabs = new Button[4];
            for (int i = 0; i < tabs.Length; i++) tabs[i] = Host.Button(root.transform, "Tab " + i);
            var banner = Host.Child(root.transform, "Banner");
            return Host.Add<UIAnnouncementCenterPopup>(root, "_tabButtons", tabs, "_pengumumanImageHolder", Host.Add<RawImage>(banner),
                "_pengumumanLoadingHolder", Host.Child(root.transform, "Loading").GetComponent<RectTransform>(),
                "_showPopupAgainToggle", Host.Add<Toggle>(Host.Child(root.transform, "Dont Show Again")), "_closeBtn", Host.Button(root.transform, "Close"),
                "_scrollRect", Scroll(root, "Scroll"), "_aspecRatioFitter", Host.Add<AspectRatioFitter>(banner),
                "_waButton", Host.Button(root.transform, "WA"), "_homePageButton", Host.Button(root.transform, "Home Page"),
                "_shopOneButton", Host.Button(root.transform, "Shop 1"), "_shopTwoButton", Host.Button(root.transform, "Shop 2"),
                "_shopThreeButton", Host.Button(root.transform, "Shop 3"), "_homePageUrls", new string[4], "_shopUrls", new string[0]);
        }

        /// <summary>
        /// The parent messages' button with its unread badge, the inbox with its two kinds of row
        /// (SEMANGAT first) and the opened message, and the panel of messages to parents, which
        /// shows or hides the same button.
        /// </summary>
        private static ParentMessageManager ParentMessageParts(GameObject canvas, RectTransform holder)
        {
            var button = Host.Button(canvas.transform, "Parent Message");
            var badge = Host.Child(button.transform, "New Messages", false);
            Host.Text(badge.transform, "Count");
            var rows = new UIParentMessageItem[2];
            for (int i = 0; i < rows.Length; i++)
                rows[i] = Popup<UIParentMessageItem>(i == 0 ? "Semangat Item" : "Misi Khusus Item", (root, ui) => Host.Fields(ui,
                    "_dateText", Host.Text(root.transform, "Date"), "_messageText", Host.Text(root.transform, "Message"),
                    "_button", Host.Add<Button>(root, "m_TargetGraphic", Host.Add<Image>(root))));
            var go = Host.Child(canvas.transform, "Parent Message Manager");
            Host.Add<Timer>(go);
            var manager = Host.Add<ParentMessageManager>(go, "_UIPrefab", Popup<UIParentMessage>("UI Parent Message", (root, ui) => Host.Fields(ui,
                    "_scrollRect", Scroll(root, "List"), "_closeBtn", Host.Button(root.transform, "Close"))),
                "_UIHolder", holder, "_totalNewParentMessageHolder", badge.GetComponent<RectTransform>(), "_parentMessageButton", button,
                "_itemPrefabs", rows, "_itemSemangat", Popup<UIParentMessageDetail>("UI Parent Message Detail", (root, ui) => Host.Fields(ui,
                    "_icon", Host.Add<RawImage>(Host.Child(root.transform, "Icon")), "_messageText", Host.Text(root.transform, "Message"),
                    "_deleteBtn", Host.Button(root.transform, "Delete"), "_closeBtn", Host.Button(root.transform, "Close"))));

            var panel = Host.Child(canvas.transform, "Parent Message Panel");
            var counter = Host.Child(panel.transform, "Counter");
            Host.Add<ParentMessageDisplayer>(panel, "_titleHolder", Host.Text(panel.transform, "Title"), "_messageHolder", Host.Text(panel.transform, "Message"),
                "_counterText", Host.Text(counter.transform, "Count"), "_parentMessageButton", button, "_closeMessageButton", Host.Button(panel.transform, "Close"),
                "_counterMessagePanel", counter);
            Host.Add<Animator>(panel);
            return manager;
        }
    }
}
