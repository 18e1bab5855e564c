/*
 * Exercises the main menu's other parts: the slot slider with its mini game, AR and comic slots;
 * the announcement banners; and panels that no menu code opens, which the tests build from
 * components and fill by hand. Scene loads are caught through SceneManager.sceneLoaded, so a test
 * can build the loaded scene, keep a reference to it, play it and return to the menu. Banner files
 * are written under the shared data folder and served by pointing GAME_SERVER_ROOT at it. Private
 * fields are read and set by name with Host.Get and Host.Set, and private MainMenuManager methods
 * are reached by reflection.
 */
using System.Linq;
using com.kleberswf.lib.core;
using Example;
using GameServerStandIn;
using GARRETRA;
using GARRETRA.MiniGame;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The main menu's other slots and popups, from the menu as a guest opens it (tests/MainMenuTests.cs has its start).</summary>
    public class MainMenuExtrasTests : MainMenuTest
    {
        /// <summary>Loads the menu and goes from its title to the slots.</summary>
        private void OpenMainMenu()
        {
            OpenMenu();
            // PlayButton moves the menu from its title to the slot slider.
            Host.Tap(_menu.PlayButton);
        }

        /// <summary>A parent logs in from the title (the guest sees no rewards shown).</summary>
        private void LogIn()
        {
            // Registers an account with one child before the menu opens, so the login below can
            // succeed.
            GameServer.Accounts.Add(new Account { Id = "user1", Email = "ibu@contoh.id", Password = "rahasia", Children = { new Child { Id = "child1", Name = "Aisyah" } } });
            OpenMainMenu();
            LogIn("ibu@contoh.id", "rahasia");
            // IdHolder turning active is what marks the menu as logged in.
            Assert.True(Engine.RunUntil(() => _menu.IdHolder.activeSelf, 5f));
        }

        /// <summary>Slides the menu's slider until the slot is in the middle (only it can be tapped), and taps it.</summary>
        private static void TapSlot(int slot)
        {
            Button item;
            // Only the slot in the middle is interactable. The loop looks for an interactable
            // button named Item-<slot>, and between tries it taps Next and runs one second of
            // engine time so the slide can finish.
            while ((item = Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == "Item-" + slot && b.IsInteractable())) == null)
            {
                Host.Tap(Find("Next"));
                Engine.Run(1f);
            }
            Host.Tap(item);
        }

        /// <summary>
        /// The progress record of the child now playing, which mini game and comic state are read
        /// from and written to.
        /// </summary>
        private static PlayerProgress Child { get { return Singleton<PlayerDataManager>.Instance.Parent.PlayingChild; } }

        [Theory]
        [InlineData(null)]
        [InlineData("https://example.org")]
        public void TheAnnouncementBannerOpensItsLinkOrTheStoreBehindTheGateAndClosingGoesOnToTheGift(string homePage)
        {
            // Writes four one-byte png files named after the banners into the
            // 1.1.3/announcement-center folder, then serves the whole www folder through
            // GAME_SERVER_ROOT.
            var banners = System.IO.Path.Combine(DataDir, "www", "akuanaksholeh", "1.1.3", "announcement-center");
            System.IO.Directory.CreateDirectory(banners);
            foreach (var banner in new[] { "pengumuman", "hot_promo", "pendamping_anak_sholeh", "update" })
                System.IO.File.WriteAllBytes(System.IO.Path.Combine(banners, banner + ".png"), new byte[] { 1 });
            System.Environment.SetEnvironmentVariable("GAME_SERVER_ROOT", System.IO.Path.Combine(DataDir, "www"));
            LogIn();
            // Runs half a second of engine time after the login before the home page and seasons
            // are changed.
            Engine.Run(0.5f);
            // With no HomePageURL, the Home Page entry leads to the store behind the gate;
            // otherwise it opens that link.
            GameData.Instance.HomePageURL = homePage;
            // Unlocks season2 locally, so closing the popup leads on to a gift box.
            Singleton<PlayerDataManager>.Instance.Parent.AddUnlockSeasons(new[] { "season2" });
            Host.Tap(Find("Setting"));
            Host.Tap(Find("Announcement"));
            var popup = Object.FindObjectOfType<UIAnnouncementCenterPopup>();
            // The second tab shows the WA object and loads the hot_promo image into the banner
            // holder.
            Host.Tap(popup.TabButtons[1]);
            Assert.True(Find("WA").gameObject.activeSelf);
            Assert.EndsWith("hot_promo.png", popup.PengumumanImageHolder.texture.name);
            Host.Tap(popup.TabButtons[0]);
            Host.Tap(Find("Home Page"));
            AnswerGate();
            // Exactly one outcome follows the gate: the link is opened, or the store is shown.
            Assert.Equal(string.IsNullOrEmpty(homePage) ? new string[0] : new[] { homePage }, Application.OpenedUrls);
            Assert.Equal(string.IsNullOrEmpty(homePage), Object.FindObjectOfType<UIPurchasing>() != null);

            // The toggle is set before closing; with it set, the later tap on Announcement opens
            // no popup.
            popup.ShowPopupAgainToggle.isOn = true;
            if (popup != null) Host.Tap(Host.Get<Button>(popup, "_closeBtn"));
            // Closing the announcement popup leads on to the gift box for the season unlocked
            // above.
            Assert.NotNull(Object.FindObjectOfType<UIKado>());
            Host.Tap(Find("Announcement"));
            Assert.Null(Object.FindObjectOfType<UIAnnouncementCenterPopup>());
        }

        [Theory]
        [InlineData(0, "+2", "2 star", 20)]
        [InlineData(3, "Max", "3 star", 0)]
        public void AReplayFromTheMiniGameMenuComesBackWithItsStarsAndEnergiKebaikan(int starsBefore, string shown, string sprite, int energiKebaikan)
        {
            var configuration = new ScriptableObject();
            Resources.Add("MiniGames/SimonSays/Level 1/LevelConfiguration", configuration);
            SimonSaysScene game = null;
            // Builds the SimonSays scene when it loads, so a non-null game means the launch
            // reached the scene.
            SceneManager.sceneLoaded += (s, mode) => { if (s.name == SimonSaysScene.Name) game = SimonSaysScene.Build(); };
            LogIn();
            // Sets the stars earned before this replay, 0 or 3, which the asserts at the end build
            // on.
            Child.GetMiniGameGrindingProgress("m-simon").GrindingStar = starsBefore;
            TapSlot(1);
            var items = Object.FindObjectOfType<UIMiniGameMenu>().ItemHolder.GetComponentsInChildren<UIMiniGameItem>();
            // The first mini game item is open and the second is locked; tapping the locked one
            // starts no mini game.
            Assert.Equal(new[] { false, true }, items.Select(i => Host.Get<GameObject>(i, "_lockIcon").activeSelf));
            Host.Tap(Host.Get<Button>(items[1], "_button"));
            Assert.Null(Singleton<GameData>.Instance.CurrentMiniGame);
            Host.Tap(Host.Get<Button>(items[0], "_button"));
            Assert.True(Engine.RunUntil(() => game != null, 10f));
            Assert.Same(configuration, Singleton<GameData>.Instance.LevelConfiguration);

            // Before the round starts, stores a played count of 3 under this child's id for
            // simon-says.
            PlayerPrefs.SetInt("MiniGames_HasPlayed_" + Child.Id + "_simon-says", 3);
            Engine.Frame();
            // After the countdown, two repeated sequences and then three wrong presses end the
            // round. The energy popup must then appear within 3f.
            MiniGameScene.FinishCountDown();
            game.RepeatSequence();
            game.RepeatSequence();
            for (int i = 0; i < 3; i++) game.PressWrong();
            Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<UIEnergiKebaikan>() != null, 3f));
            Host.Tap(Host.Get<Button>(Object.FindObjectOfType<UIEnergiKebaikan>(), "_closeBtn"));
            // Energy is read after the popup closes and before going back, so the difference
            // counts only what arrives with the return to the menu.
            int before = Child.EnergiKebaikan;
            Host.Tap(Host.Get<Button>(Object.FindObjectOfType<StarPanelScoreView>(), "_nextButton"));

            // The Next button goes back to the main menu scene. The wait holds until a menu and
            // its mini game list exist again.
            Assert.True(Engine.RunUntil(() => _menu != null && Object.FindObjectOfType<UIMiniGameMenu>() != null, 10f));
            Engine.Run(3f);
            var item = Object.FindObjectOfType<UIMiniGameMenu>().ItemHolder.GetComponentsInChildren<UIMiniGameItem>()[0];
            Assert.Equal(sprite, Host.Get<Image>(item, "_star").sprite.name);
            Assert.Contains(shown, _menu.LoginHolder.GetComponentsInChildren<Text>().Select(t => t.text));
            // For 0 stars before, the total becomes 2: the menu shows +2, the sprite is "2 star"
            // and energy rises by 20. For 3 before, Min caps 5 at
            // Constants.MaxMiniGameGrindingStar: the menu shows Max and no energy is added.
            Assert.Equal(System.Math.Min(starsBefore + 2, Constants.MaxMiniGameGrindingStar), Child.GetMiniGameGrindingProgress("m-simon").GrindingStar);
            Assert.Equal(before + energiKebaikan, Child.EnergiKebaikan);
            // The energy popup shows on the returned menu only when energy was gained.
            Assert.Equal(energiKebaikan > 0, Object.FindObjectOfType<UIEnergiKebaikan>() != null);
            Assert.False(PlayerPrefs.HasKey("MiniGamesGrinded"));
        }

        [Fact]
        public void TheARSlotLaunchesTheARAppAfterTheConfirmationAndTheGate()
        {
            OpenMainMenu();
            TapSlot(2);
            // After Yes, nothing is launched until the gate is answered.
            Host.Tap(Find("Yes"));
            Assert.Empty(Application.OpenedUrls);
            AnswerGate();
            // The gate opens a market launch link for the standalone AR package, and only that
            // link.
            Assert.Equal("market://launch?id=" + OutsideAppCaller.StandaloneARPackage, Application.OpenedUrls.Single());
        }

        /// <summary>Nothing in the menu starts the in-app AR (its slot launches the AR app), so the test calls its entry.</summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void TheInAppARAsksForTheCameraAndLoadsItsSceneOnlyWhenGranted(bool grant)
        {
            OpenMainMenu();
            // Decides how the permission request is answered.
            UniAndroidPermission.GrantWhenAsked = grant;
            // CheckCameraPermission is private, so it is reached by reflection and called on the
            // menu manager with Menu.AR.
            typeof(MainMenuManager).GetMethod("CheckCameraPermission", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(_menu.Manager, new object[] { MainMenuManager.Menu.AR });
            Assert.Equal(grant, UniAndroidPermission.IsPermitted(AndroidPermission.CAMERA));
            // The AR scene becomes active only when the camera permission was granted.
            Assert.Equal(grant, Engine.RunUntil(() => SceneManager.GetActiveScene().name == "AR", 5f));
        }

        /// <summary>The comic's scene as it holds it (its animation, skip and pause), made when it loads; gives its pause button.</summary>
        private static Button ComicScene()
        {
            Host.EventSystem();
            var root = Host.Root("Comic Manager");
            var animator = Host.Add<Animator>(root);
            // The controller holds a single 10-second clip named Comic, which matches the
            // _stateName given below.
            animator.runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { new AnimationClip { name = "Comic", length = 10f } } };
            var pause = Host.Button(root.transform, "Pause");
            // Fields are set by name in pairs; empty audio and fade arrays leave the comic without
            // sounds or fades.
            Host.Add<GARRETRA.Comic.ComicManager>(root, "_animator", animator, "_skipButton", Host.Button(root.transform, "Skip"), "_pauseButton", pause,
                "_audios", new AudioDetail[0], "_fadeData", new GARRETRA.Comic.FadeData[0], "_stateName", "Comic");
            // The root is activated only after all its fields are set.
            root.SetActive(true);
            return pause;
        }

        [Fact]
        public void TheComicSlotOpensTheFirstEpisodesComicOnceTheEpisodeUnlockedItAndItsExitComesBackToTheComicMenu()
        {
            Button pause = null;
            // Builds the comic scene when Comic Perkenalan loads. A non-null pause button
            // therefore means the comic scene was reached.
            SceneManager.sceneLoaded += (s, mode) => { if (s.name == "Comic Perkenalan") pause = ComicScene(); };
            // The comic menu must hold exactly one item; Single throws otherwise.
            UIMiniGameItem Comic() => Singleton<ComicMenuManager>.Instance.UIComic.GetComponentsInChildren<UIMiniGameItem>().Single();
            OpenMainMenu();
            TapSlot(3);
            Assert.True(Host.Get<GameObject>(Comic(), "_lockIcon").activeSelf);
            Host.Tap(Host.Get<Button>(Comic(), "_button"));
            Engine.Run(2f);
            // While the episode has not unlocked the comic, tapping it leaves CurrentComic unset,
            // even after two seconds.
            Assert.Null(Singleton<GameData>.Instance.CurrentComic);

            // What the episode keeps when it shows its comic (PlayComicCommand): the comic open, saved.
            Child.GetArcProgress("arc1").GetEpisodeProgress("ep1").Comic.IsLock = false;
            // Saves the unlock, and the menu is opened again so the comic list reads the new
            // state.
            Singleton<PlayerDataManager>.Instance.SaveComicUnlocked("arc1", "ep1");
            OpenMainMenu();
            TapSlot(3);
            Host.Tap(Host.Get<Button>(Comic(), "_button"));
            Assert.True(Engine.RunUntil(() => pause != null, 10f));
            Assert.Equal("Perkenalan", Singleton<GameData>.Instance.CurrentComic.Id);
            // Opening the comic also loads its asset bundle.
            Assert.NotNull(Singleton<GARRETRA.AssetBundleSystem.AssetBundleManager>.Instance.GetAssetBundle("comics/perkenalan"));

            // One frame runs before the pause tap.
            Engine.Frame();
            Host.Tap(pause);
            // The pause shows UIGeneral's exit dialog, and confirming it leaves the comic.
            Host.Tap(Host.Get<Button>(Singleton<UIGeneral>.Instance.Exit, "_confirmExitBtn"));
            // The exit returns to the main menu scene with the comic menu open rather than the
            // slots.
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == MainMenuScene.Name && Singleton<ComicMenuManager>.Instance.UIComic != null
                && Singleton<ComicMenuManager>.Instance.UIComic.gameObject.activeSelf, 10f));
        }

        /// <summary>A panel as its prefab holds it: text fields given by their name, other parts made on it.</summary>
        private static T Panel<T>(string name, params object[] fields) where T : Component
        {
            // Each panel gets a PopupAnimator wired to its own Animator before the component T is
            // added.
            var root = Host.Root(name);
            Host.Add<PopupAnimator>(root, "_anim", Host.Add<Animator>(root));
            var ui = Host.Add<T>(root);
            // Fields come as name and value pairs. A string value becomes a new Text child of that
            // name, a Func value is called with the root to build the part, and any other value is
            // set as it is. For example, "_titleHolder", "Title" sets _titleHolder to a Text child
            // named Title.
            for (int i = 0; i < fields.Length; i += 2)
                Host.Set(ui, (string)fields[i], fields[i + 1] is string child ? Host.Text(root.transform, child) : fields[i + 1] is System.Func<GameObject, object> make ? make(root) : fields[i + 1]);
            root.SetActive(true);
            return ui;
        }

        private static System.Func<GameObject, object> Make<T>(string name) where T : Component
        {
            // A Button is built through Host.Button; any other type is added on a new child with
            // that name.
            return root => typeof(T) == typeof(Button) ? Host.Button(root.transform, name) : (object)Host.Add<T>(Host.Child(root.transform, name));
        }

        private static System.Func<GameObject, object> Scroll(string name) { return root => MainMenuScene.Scroll(root, name); }

        /// <summary>No menu part fills the encyclopedia (nothing in the menu calls its cards), so the test fills it as its controller would.</summary>
        [Fact]
        public void EncyclopediaCardsShowTheirTextOnlyWhenUnlockedAndThePagingButtonsFollowThePage()
        {
            var menu = Panel<UIIslamicEncyclopediaMenu>("UI Islamic Encyclopedia", "_backBtn", Make<Button>("Back"),
                "_itemListScrollRect", Scroll("Items"), "_pageNumberListScrollRect", Scroll("Pages"),
                "_nextPageBtn", Make<Button>("Next"), "_prevPageBtn", Make<Button>("Prev"), "_firstPageBtn", Make<Button>("First"), "_lastPageBtn", Make<Button>("Last"), "_pageLocationHolder", "Page");
            // Init runs after all the fields are set, since the menu works with the scroll rects
            // and buttons given above.
            menu.Init();
            UIIslamicEncyclopediaItem Card() => Panel<UIIslamicEncyclopediaItem>("Card", "_button", Make<Button>("Button"), "_background", Make<Image>("Bg"), "_iconType", Make<Image>("Icon"),
                "_lock", Make<RectTransform>("Lock"), "_typeHolder", "Type", "_titleHolder", "Title", "_episodeNumberHolder", "Episode", "_explanation", "Explanation", "_strokeLine", Make<RectTransform>("Stroke"));
            var open = Card();
            var locked = Card();
            int chosen = -1;
            // The open card gets index 2, type Hadits, a title, season and episode 3, and a
            // callback that records the index it reports.
            open.Init(2, GARRETRA.Data.IslamicEncyclopediaData.ExplanationType.Hadits, "Sabar", "Musim Pertama", 3, null, null, i => chosen = i);
            open.SetExplanation("Sesungguhnya Allah beserta orang-orang yang sabar dalam segala keadaan");
            // The locked card gets no data; its callback records -2, so a tap on it would be
            // detected.
            locked.Init(null, null, () => chosen = -2);
            menu.AddItem(open);
            menu.AddItem(locked);
            Host.Tap(Host.Get<Button>(open, "_button"));

            // Tapping the open card reports its own index, 2.
            Assert.Equal(2, chosen);
            // The episode line joins the season and number as "Musim Pertama episode 3". The long
            // explanation is cut after a word and ends with "...".
            Assert.Equal(new[] { "Hadits", "Sabar", "Musim Pertama episode 3", "Sesungguhnya Allah beserta orang-orang..." },
                new[] { "_typeHolder", "_titleHolder", "_episodeNumberHolder", "_explanation" }.Select(f => Host.Get<Text>(open, f).text));
            // Only the locked card shows its lock, and its title stays hidden.
            Assert.Equal(new[] { false, true }, new[] { open, locked }.Select(c => Host.Get<RectTransform>(c, "_lock").gameObject.activeSelf));
            Assert.False(Host.Get<Text>(locked, "_titleHolder").gameObject.activeSelf);
            menu.SetPagingButtonsEnable(4, 5, 0, 2);
            // With the arguments 4, 5, 0, 2, previous and last are enabled while next and first
            // are disabled.
            Assert.Equal(new[] { true, false, false, true }, new[] { "_prevPageBtn", "_nextPageBtn", "_firstPageBtn", "_lastPageBtn" }.Select(b => Host.Get<Button>(menu, b).interactable));
        }

        /// <summary>Nothing in the menu opens the achievements (AchievementMenuManager holds no panel), so the test fills a theme card and an episode's trophies as its controller would.</summary>
        [Fact]
        public void AnAchievementThemeCardShowsItsTierOrLockAndAnEpisodeShowsEachTrophy()
        {
            // A subscribed arc with one episode that has a quiz as its additional trophy and a
            // single mini game.
            var arc = new GARRETRA.Data.ArcData { Title = "Perkenalan", Kode = "01", IsSubscribed = true };
            var episode = new GARRETRA.Data.EpisodeData { Title = "Malik dan Gota", EpisodeNumber = 1, AdditionalTrophyType = TrophyType.Quiz,
                MiniGames = { new GARRETRA.Data.MiniGameData { MongoId = "m-simon", Title = "Simon Says" } } };
            arc.Episodes.Add(episode);
            // Builds two episode slots under Episodes, each with its own PopupAnimator, and
            // returns the holder. The card fills one slot per episode.
            System.Func<GameObject, object> slots = root =>
            {
                var holder = Host.Child(root.transform, "Episodes");
                for (int i = 0; i < 2; i++)
                {
                    var slot = Host.Child(holder.transform, "Episode " + i);
                    Host.Add<PopupAnimator>(slot, "_anim", Host.Add<Animator>(slot));
                    Host.Add<UIAchievementEpisode>(slot);
                }
                return holder.GetComponent<RectTransform>();
            };
            // Four tier sprites from none to gold. The side icons skip none, so they start at
            // bronze.
            var icons = new[] { new Sprite { name = "none" }, new Sprite { name = "bronze" }, new Sprite { name = "silver" }, new Sprite { name = "gold" } };
            UIAchievementItem Card() => Panel<UIAchievementItem>("Theme", "_layoutElement", Make<LayoutElement>("Layout"), "_descriptionRect", Make<RectTransform>("Description"),
                "_titleRect", Make<RectTransform>("Title Bar"), "_title", "Title", "_arcNumber", "Number", "_uiAchievementEpisodeHolder", slots,
                "_expandButton", Make<Button>("Expand"), "_sideTrophy", (System.Func<GameObject, object>)(r => Host.Child(r.transform, "Side")), "_themeIcon", Make<Image>("Theme Icon"),
                "_sideTrophyIcon", Make<Image>("Side Icon"), "_lockIcon", new Sprite { name = "lock" }, "_trophyTitle", "Trophy", "_trophyIcons", icons, "_sideTrophyIcons", icons.Skip(1).ToArray());
            var card = Card();
            int expanded = -1;
            // Index 0 is passed, and the expand callback records the index it reports.
            card.InitView(0, arc, null, i => expanded = i);
            Host.Tap(Host.Get<Button>(card, "_expandButton"));
            // Kode 01 is padded to three digits, giving TEMA 001. The card shows the gold tier
            // title EMAS with the gold icon, and expanding reports index 0.
            Assert.Equal(new object[] { "TEMA 001", "Perkenalan", "EMAS", "gold", 0 }, new object[] { Host.Get<Text>(card, "_arcNumber").text, Host.Get<Text>(card, "_title").text,
                Host.Get<Text>(card, "_trophyTitle").text, Host.Get<Image>(card, "_themeIcon").sprite.name, expanded });
            // One episode fills the first of the two slots, and the second stays hidden.
            Assert.Equal(new[] { true, false }, card.GetComponentsInChildren<UIAchievementEpisode>(true).Select(e => e.gameObject.activeSelf));
            arc.IsSubscribed = false;
            var lockedCard = Card();
            // An arc that is not subscribed shows the lock sprite, and its card cannot be
            // expanded.
            lockedCard.InitView(arc);
            Assert.Equal("lock", Host.Get<Image>(lockedCard, "_themeIcon").sprite.name);
            Assert.False(Host.Get<Button>(lockedCard, "_expandButton").interactable);

            // Each mini game trophy gets three star images, each on its own root.
            UIAchievementMiniGameTrophy MiniGameTrophy(string name) => Panel<UIAchievementMiniGameTrophy>(name, "_name", "Name", "_stars", new[] { 1, 2, 3 }.Select(i => Host.Add<Image>(Host.Root("Star " + i))).ToArray());
            UIAchievementTrophy Trophy(string name) => Panel<UIAchievementTrophy>(name, "_icon", Make<Image>("Icon"), "_completed", Make<Image>("Completed"), "_infoButton", Make<Button>("Info"));
            var quest = Panel<UIAchievementRealLifeQuestTrophy>("Real Life", "_completed", Make<Image>("Completed"), "_icon", Make<Image>("Icon"), "_infoButton", Make<Button>("Info"));
            // The quest's info button is given an Animator and a Renderer child before the popup
            // opens.
            Host.Add<Animator>(Host.Get<Button>(quest, "_infoButton").gameObject);
            Host.Child(Host.Get<Button>(quest, "_infoButton"), "Renderer");
            var trophies = new[] { MiniGameTrophy("Mini Game 1"), MiniGameTrophy("Mini Game 2"), MiniGameTrophy("Mini Game 3") };
            var popup = Panel<UIAchievementEpisode>("UI Achievement Episode", "_title", "Title", "_arcTitle", "Arc", "_arcNumber", "Arc Number", "_realLifeQuest", quest,
                "_bookTrophy", Trophy("Book"), "_miniGameTophies", trophies, "_additionalTrophy", Trophy("Additional"), "_quizTrophyIcon", new Sprite { name = "quiz" }, "_playButton", Make<Button>("Play"));
            // Book trophy done. The first mini game id belongs to the episode, while m-gone does
            // not.
            var progress = new PlayerProgress.EpisodeProgress { BookTrophyCompleted = true, MiniGames = new[] {
                new PlayerProgress.MiniGameProgress { MongoId = "m-simon", EpisodeStar = 2 }, new PlayerProgress.MiniGameProgress { MongoId = "m-gone", EpisodeStar = 3 } } };
            popup.Open(arc, episode, progress, false, null, null, null, null);

            // The title is the episode number, a dot, and the title in upper case.
            Assert.Equal("1. MALIK DAN GOTA", Host.Get<Text>(popup, "_title").text);
            // The matched mini game shows its title with 2 stars. The id missing from the episode
            // shows N/A with its 3 stars, and the third trophy slot stays hidden.
            Assert.Equal(new[] { "Simon Says 2", "N/A 3" }, trophies.Take(2).Select(t => Host.Get<Text>(t, "_name").text + " " + Host.Get<Image[]>(t, "_stars").Count(i => i.gameObject.activeSelf)));
            Assert.False(trophies[2].gameObject.activeSelf);
            // Even though the book trophy is completed, its info button cannot be tapped.
            Assert.False(Host.Get<Button>(Host.Get<UIAchievementTrophy>(popup, "_bookTrophy"), "_infoButton").interactable);
            // AdditionalTrophyType Quiz makes the additional trophy use the quiz sprite.
            Assert.Equal("quiz", Host.Get<Image>(Host.Get<UIAchievementTrophy>(popup, "_additionalTrophy"), "_icon").sprite.name);
        }

        /// <summary>Nothing in the menu calls its encyclopedia and collection entries, so the test calls them: a guest is told to log in, a child's popup opens over the hidden menu.</summary>
        [Theory]
        [InlineData("OpenEnsiklopedia", false)]
        [InlineData("OpenKoleksi", true)]
        public void TheEncyclopediaAndCollectionsOpenForALoggedInChildOnly(string entry, bool loggedIn)
        {
            if (loggedIn) LogIn(); else OpenMainMenu();
            // Both entries are private, so they are invoked by reflection on the menu manager.
            typeof(MainMenuManager).GetMethod(entry, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(_menu.Manager, null);
            // Only an info popup active in the hierarchy counts, so a hidden leftover UIInfo is
            // ignored.
            var info = Object.FindObjectsOfType<UIInfo>().FirstOrDefault(i => i.gameObject.activeInHierarchy);
            Assert.Equal(loggedIn ? null : "Untuk mengakses menu ini, kamu harus login dulu.", info == null ? null : Host.Get<Text>(info, "_messageText").text);
            // For the logged-in case, a collection popup is open and the menu has moved to its
            // Hide Main Menu state. For the guest, only the login message shows.
            Assert.Equal(loggedIn, Object.FindObjectsOfType<UIPopup>().Any(p => p.name.StartsWith(loggedIn ? "UI Koleksi" : "UI Ensiklopedia") && p.gameObject.activeSelf));
            Assert.Equal(loggedIn, _menu.Transition.CurrentState == "Hide Main Menu");
        }
    }
}
