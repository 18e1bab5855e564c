/*
 * Drives the main menu through the parent's account flows from start to finish. The constructor
 * gives one account one child and registers it with GameServer. Each test opens the menu, taps
 * objects found by name, and waits with Engine.RunUntil for an asynchronous result: the greeting,
 * a popup, or a new menu instance. Small helpers find buttons and input fields by object name
 * inside a popup, read the error panel and the greeting, and chain common steps such as logging
 * in, opening the burger menu, redeeming a voucher and bursting the gift box. The asserts check
 * both what the UI shows and what ends up in the account, the voucher table and PlayerPrefs.
 */
using System.Linq;
using com.kleberswf.lib.core;
using Example;
using GameServerStandIn;
using GARRETRA;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The parent's side of the main menu: login, device, child, gate, store, voucher, settings, contact.</summary>
    public class MainMenuAccountTests : MainMenuTest
    {
        /// <summary>
        /// xUnit makes a new class instance for each test, so this account object starts fresh
        /// every time. Its Device, Children and NewSeasons changes stay within one test.
        /// </summary>
        private readonly Account _account = new Account { Id = "user1", Email = "ibu@contoh.id", Password = "rahasia" };

        /// <summary>
        /// Runs before every test. It gives the account its one child and registers the account
        /// with GameServer, so a login with this email and password can succeed. The greeting
        /// asserted later is built from this child's name.
        /// </summary>
        public MainMenuAccountTests()
        {
            _account.Children.Add(new Child { Id = "child1", Name = "Aisyah" });
            GameServer.Accounts.Add(_account);
        }

        /// <summary>
        /// Passing true includes inactive children in the search. First throws when no button has
        /// that name, so a renamed object fails the test here rather than at a later assert.
        /// </summary>
        private static Button Button(Component popup, string name)
        {
            return popup.GetComponentsInChildren<Button>(true).First(b => b.name == name);
        }

        /// <summary>
        /// Writes straight into the InputField with that object name; First throws when no field
        /// has that name.
        /// </summary>
        private static void Type(Component popup, string field, string text)
        {
            popup.GetComponentsInChildren<InputField>(true).First(i => i.name == field).text = text;
        }

        /// <summary>
        /// Reads the parent menu's private _loginButton through Host.Get, because some tests check
        /// whether it is still active after a login.
        /// </summary>
        private Button LoginButton { get { return Host.Get<Button>(_menu.Manager.ParentMenu, "_loginButton"); } }

        /// <summary>
        /// Returns the error panel's text while the panel is active, and null while it is hidden.
        /// When a RunUntil condition expects null, it therefore means no error may be showing.
        /// </summary>
        private static string ErrorShown
        {
            get
            {
                // The private _panel is the object the error popup turns on and off, so its
                // activeSelf decides whether any message counts as shown.
                var panel = Host.Get<GameObject>(Object.FindObjectOfType<UIErrorMessage>(), "_panel");
                return panel.activeSelf ? panel.GetComponentInChildren<Text>().text : null;
            }
        }

        /// <summary>The parent logged in from the title, the menu showing the first child.</summary>
        private void LoggedIn()
        {
            OpenMenu();
            LogIn(_account.Email, _account.Password);
            // The login answer arrives asynchronously, so this waits up to 5f of engine time for
            // the greeting instead of checking it at once.
            Assert.True(Engine.RunUntil(() => ShownName == "Hai, Aisyah", 5f));
        }

        /// <summary>Opens the burger menu from its button and taps one of its items.</summary>
        private void TapInBurger(System.Func<BurgerMenuController, Button> item)
        {
            // The burger menu's items can be reached only after its toggle, _settingButton, is
            // tapped. The item selector then picks which of the controller's buttons to tap.
            Host.Tap(Host.Get<Button>(_menu.Manager, "_settingButton"));
            Host.Tap(item(Host.Get<BurgerMenuController>(_menu.Manager, "_burgerMenuController")));
        }

        private UISetting OpenSettings()
        {
            TapInBurger(b => b.InListSettingButton);
            return Shown<UISetting>();
        }

        private static void RedeemVoucher(string code)
        {
            // The voucher code is typed into a UIInputName popup, the same popup type the
            // change-name flow uses, and confirmed with its Lanjut button.
            var voucher = Shown<UIInputName>();
            Type(voucher, "Input", code);
            Host.Tap(Button(voucher, "Lanjut"));
        }

        /// <summary>Taps the gift box, bursts it and reads each season it shows, closing one after another.</summary>
        private static string[] OpenGiftBox()
        {
            var kado = Shown<UIKado>();
            Host.Tap(Button(kado, "Kado"));
            // The gift box goes on only at its Meledak animation event. Raising the event directly
            // moves it to that point without waiting for the animation.
            kado.GetComponent<AnimationEventBroadcaster>().RaiseEvent("Meledak");
            var seasons = new System.Collections.Generic.List<string>();
            // Each pass records the shown season's title and arcs text joined by a newline, then
            // taps Close so the next season, if any, can show. The loop ends once no UINewSeason
            // is shown. For example, one season gives the single entry "Musim Kedua\nSabar".
            for (UINewSeason season; (season = Shown<UINewSeason>()) != null; Host.Tap(Button(season, "Close")))
                seasons.Add(Host.Get<Text>(season, "_titleText").text + "\n" + Host.Get<Text>(season, "_arcsText").text);
            // After the last season closes, the gift box itself must be hidden as well.
            Assert.False(kado.gameObject.activeSelf);
            return seasons.ToArray();
        }

        /// <summary>From the main screen, the story slot's season list: whether its last season shows locked.</summary>
        private static bool LastSeasonLocked()
        {
            // Item-0 is the story slot; tapping it builds the season list, which may take several
            // seconds of engine time.
            Host.Tap(Find("Item-0"));
            Assert.True(Engine.RunUntil(() => Shown<UISeasonItem>() != null, 10f));
            // Reports the lock icon of the season item returned by Shown, which callers treat as
            // the season that was bought or redeemed.
            return Host.Get<GameObject>(Shown<UISeasonItem>(), "_lockIcon").activeSelf;
        }

        /// <summary>
        /// Null while IdHolder is hidden, so a null value here means the menu shows a guest.
        /// </summary>
        private string ShownName { get { return _menu.IdHolder.activeSelf ? _menu.IdHolder.GetComponentInChildren<Text>().text : null; } }

        [Fact]
        public void AKnownAccountLogsInBindsTheDeviceAndTheMenuGreetsItsFirstChildAlsoWhenItLoadsAgain()
        {
            OpenMenu();
            LogIn("ibu@contoh.id", "rahasia");
            Assert.True(Engine.RunUntil(() => ShownName == "Hai, Aisyah", 5f));
            // A successful login binds the account to this device's identifier, and GuestMode 0
            // records that the player is no longer a guest.
            Assert.Equal(SystemInfo.deviceUniqueIdentifier, _account.Device);
            Assert.Equal(0, PlayerPrefs.GetInt("GuestMode"));

            // Opening the menu a second time must greet the child again from saved state, with the
            // login button hidden.
            OpenMenu();
            Assert.True(Engine.RunUntil(() => ShownName == "Hai, Aisyah", 5f));
            Assert.False(LoginButton.gameObject.activeSelf);
        }

        [Fact]
        public void ALoggedInParentIsStillLoggedInAfterANewStartOfTheBootScene()
        {
            LoggedIn();
            Engine.Reset(BootScene.Name); // a new start reads what the first one saved; the server keeps its account and session
            // After the reset, the account and its session are registered again and the menu
            // scene's server data is seeded again. The restarted boot then finds what a running
            // server would hold.
            GameServer.Accounts.Add(_account);
            GameServer.Login(_account.Email, _account.Password, out _);
            MainMenuScene.SeedServer();
            // The callback stores the menu built when the boot scene loads the main menu. Clearing
            // _menu right after means the wait below can only succeed on that new menu.
            MainMenuScene.BuildOnLoad(built => _menu = built);
            _menu = null;
            BootScene.Build();
            Assert.True(Engine.RunUntil(() => _menu != null && ShownName == "Hai, Aisyah", 10f));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void AnAccountBoundToAnotherDeviceMovesHereOnlyWhenTheParentConfirms(bool move)
        {
            // A device other than this one makes the login ask for confirmation before the binding
            // moves here.
            _account.Device = "hp-lain";
            OpenMenu();
            LogIn("ibu@contoh.id", "rahasia");
            Assert.True(Engine.RunUntil(() => Shown<UIConfirm>() != null, 5f));
            // The first menu instance is kept so that the No case can detect the menu being
            // rebuilt and back at its Title state.
            var first = _menu;
            Host.Tap(Button(Shown<UIConfirm>(), move ? "Yes" : "No"));
            // For Yes the condition holds at once. For No it waits until a new menu instance
            // stands at Title.
            Assert.True(Engine.RunUntil(() => move || _menu != first && _menu.Transition.CurrentState == "Title", 10f));
            Assert.True(Engine.RunUntil(() => ShownName == (move ? "Hai, Aisyah" : null), 5f));
            // Yes moves the binding to this device and sets GuestMode 0. No leaves the account on
            // hp-lain and keeps the player a guest with GuestMode 1.
            Assert.Equal(move ? SystemInfo.deviceUniqueIdentifier : "hp-lain", _account.Device);
            Assert.Equal(move ? 0 : 1, PlayerPrefs.GetInt("GuestMode"));
        }

        [Fact]
        public void LogoutAsksFirstThenTheMenuStartsAgainForTheGuest()
        {
            LoggedIn();
            Host.Tap(Find("Logout"));
            var first = _menu;
            // Logout only asks first; the session ends after Yes on the confirmation.
            Host.Tap(Button(Shown<UIConfirm>(), "Yes"));
            Assert.True(Engine.RunUntil(() => _menu != first && _menu.Transition.CurrentState == "Title", 10f));
            Assert.Null(ShownName);
            Assert.Equal(1, PlayerPrefs.GetInt("GuestMode"));
            // Besides the rebuilt guest menu, LoginManager must no longer hold a login.
            Assert.False(Singleton<LoginManager>.Instance.HasLogin);
        }

        [Fact]
        public void TheChildsNewNameIsKeptByTheServerAndTheMenuOpensAgainThroughTheBootSceneGreetingIt()
        {
            LoggedIn();

            Host.Tap(Find("Change Name"));
            var popup = Shown<UIInputName>();
            Type(popup, "Input", "Aisyah Putri");
            // The new name goes to the server through the Lanjut button, and an info popup
            // confirms it.
            Host.Tap(Button(popup, "Lanjut"));
            Assert.True(Engine.RunUntil(() => Shown<UIInfo>() != null, 5f));
            var first = _menu;
            Host.Tap(Button(Shown<UIInfo>(), "Close"));
            // Closing the info popup rebuilds the menu, so the wait needs both a new instance and
            // the new name in the greeting.
            Assert.True(Engine.RunUntil(() => _menu != first && ShownName == "Hai, Aisyah Putri", 10f));
            // The server's copy of the child must carry the new name as well as the greeting.
            Assert.Equal("Aisyah Putri", _account.Children[0].Name);
        }

        [Fact]
        public void TheStoreUnlocksNothingUnpaidAndAPaidSeasonComesOutOfTheGiftBoxOpen()
        {
            LoggedIn();
            // Adds season2 to the account's NewSeasons before buying; the gift box at the end is
            // expected to show exactly this season.
            _account.NewSeasons.Add("season2");
            Host.Tap(_menu.PlayButton);
            Host.Tap(Host.Get<Button>(_menu.Manager, "_storeButton"));
            // The store stays closed until the parental gate is answered.
            AnswerGate();
            var store = Shown<UIPurchasing>();
            Host.Tap(Button(store, "Buy"));
            // An unpaid purchase shows the failure message, and even after a second of engine time
            // no gift box appears.
            Assert.Equal("Pembelian belum berhasil.", Shown<UIInfo>().GetComponentInChildren<Text>().text);
            Engine.Run(1f);
            Assert.Null(Shown<UIKado>());

            // Marks season2 as paid in the store, so the second Buy succeeds.
            Stores.Store.SetPaid("season2");
            Host.Tap(Button(store, "Buy"));
            Engine.Run(1f);
            Assert.Equal(new[] { "Musim Kedua\nSabar" }, OpenGiftBox());
            // After the gift box, the menu stays in the Title To Main Menu state, and the bought
            // season shows unlocked.
            Assert.Equal("Title To Main Menu", _menu.Transition.CurrentState);
            Assert.False(LastSeasonLocked());
        }

        [Theory]
        [InlineData("store button")]
        [InlineData("burger menu")]
        [InlineData("locked season")]
        public void TheStoreOpensFromTheStoreButtonTheBurgerMenuAndAfterALogin(string from)
        {
            OpenMenu();
            if (from == "store button") Host.Tap(Host.Get<Button>(_menu.Manager, "_storeButton"));
            if (from == "burger menu") TapInBurger(b => b.StoreButton);
            if (from == "locked season")
            {
                Host.Tap(_menu.PlayButton);
                Host.Tap(Find("Item-0"));
                Assert.True(Engine.RunUntil(() => Shown<UISeasonItem>() != null, 10f));
                // Taps the last season item, which a guest sees locked.
                Host.Tap(Object.FindObjectsOfType<UISeasonItem>().Last().GetComponent<Button>());
            }
            AnswerGate();
            if (from == "locked season")
            {
                // For a guest, the locked season first shows an info popup. After it closes, the
                // login follows, and the store opens once the greeting shows.
                Host.Tap(Button(Shown<UIInfo>(), "Close"));
                LogIn(_account.Email, _account.Password, false);
                Assert.True(Engine.RunUntil(() => ShownName == "Hai, Aisyah", 5f));
            }
            Assert.NotNull(Shown<UIPurchasing>());
        }

        [Theory]
        [InlineData("store button")]
        [InlineData("burger menu")]
        public void TheStoreOpensAgainOnlyBehindTheParentalGate(string from)
        {
            OpenMenu();
            // Opens and closes the store twice, so the gate must be answered every time, not only
            // the first time.
            for (int open = 0; open < 2; open++)
            {
                if (from == "store button") Host.Tap(Host.Get<Button>(_menu.Manager, "_storeButton"));
                if (from == "burger menu") TapInBurger(b => b.StoreButton);
                // Before the gate is answered, no store may be showing.
                Assert.Null(Shown<UIPurchasing>());
                AnswerGate();
                Host.Tap(Button(Shown<UIPurchasing>(), "Close"));
            }
        }

        [Fact]
        public void AGuestsVoucherWaitsForTheLoginThenTheGiftBoxShowsItsSeasonNowOpen()
        {
            // Maps the voucher code to the seasons it opens.
            GameServer.Vouchers["KADO-2"] = new[] { "season2" };
            OpenMenu();
            TapInBurger(b => b.KodeVoucherButton);
            AnswerGate();
            LogIn(_account.Email, _account.Password, false);
            // The guest's voucher request waits through the login, and only afterwards does the
            // code input show.
            Assert.True(Engine.RunUntil(() => Shown<UIInputName>() != null, 5f));
            RedeemVoucher("KADO-2");
            Assert.True(Engine.RunUntil(() => Shown<UIKado>() != null, 5f));
            Assert.Equal(new[] { "Musim Kedua\nSabar" }, OpenGiftBox());
            // Redeeming removes the code from the table, so it cannot be used again.
            Assert.Empty(GameServer.Vouchers);
            Host.Tap(_menu.PlayButton);
            Assert.False(LastSeasonLocked());
        }

        [Fact]
        public void ABadVoucherCodeShowsTheServersError()
        {
            LoggedIn();
            TapInBurger(b => b.KodeVoucherButton);
            AnswerGate();
            RedeemVoucher("SALAH");
            // The server's rejection text must appear on the error panel, and no gift box may
            // open.
            Assert.True(Engine.RunUntil(() => ErrorShown == "Kode voucher tidak berlaku", 5f));
            Assert.Null(Shown<UIKado>());
        }

        [Fact]
        public void SettingsFromTheBurgerMenuTurnMusicSoundAndAutoDialogAndKeepThemWhenTheMenuOpensAgain()
        {
            OpenMenu();
            var setting = OpenSettings();
            // Each tap flips one setting. BGM and SFX end up off and Auto Dialog ends up on.
            foreach (var name in new[] { "BGM", "SFX", "Auto Dialog" }) Host.Tap(Button(setting, name));
            Assert.False(Singleton<AudioManager>.Instance.OnBGM || Singleton<AudioManager>.Instance.OnSFX);
            // The -1 default would reveal a missing key. The expected 0, 0, 1 shows that each
            // change was saved to PlayerPrefs.
            Assert.Equal(new[] { 0, 0, 1 }, new[] { "BGM", "SFX", "AutoDialog" }.Select(k => PlayerPrefs.GetInt(k, -1)));

            Host.Tap(Button(setting, "Back"));
            OpenMenu();
            setting = OpenSettings();
            // After the menu is rebuilt, each button's sprite reflects the saved value, not a
            // default.
            Assert.Equal(new[] { "bgm off", "sfx off", "auto on" }, new[] { "BGM", "SFX", "Auto Dialog" }.Select(b => Button(setting, b).image.sprite.name));
        }

        [Fact]
        public void EscapeClosesTheLoginOpenedFromTheLoginButton()
        {
            OpenMenu();
            Host.Tap(LoginButton);
            var login = Shown<UILogin>();
            // The key release is handled in the next frame. It must close the login panel without
            // opening the app's exit confirmation.
            Input.Release(KeyCode.Escape);
            Engine.Frame();
            Assert.False(login.gameObject.activeSelf);
            Assert.False(Singleton<UIGeneral>.Instance.Exit.IsOpen);
        }

        [Theory]
        [InlineData("ibu@contoh.id", "Permintaan untuk reset Password sudah dikirim ke email", null)]
        [InlineData("ayah@contoh.id", null, "Email tidak terdaftar")]
        public void ForgotPasswordIsSentForAKnownEmailOnly(string email, string sent, string error)
        {
            OpenMenu();
            Host.Tap(LoginButton);
            Host.Tap(Button(Shown<UILogin>(), "Lupa Kata Sandi"));
            var forgot = Shown<UIForgotPassword>();
            Type(forgot, "Email", email);
            Host.Tap(Button(forgot, "OK"));
            // Both conditions are awaited together. A known email shows UISelamat with the sent
            // text and no error. An unknown email shows the error and, through ?., leaves the
            // UISelamat text null.
            Assert.True(Engine.RunUntil(() => ErrorShown == error && Shown<UISelamat>()?.GetComponentInChildren<Text>().text == sent, 5f));
        }

        [Fact]
        public void GoogleLoginEndsCancelledWithNoSignInServiceAndTheLoginPanelAnswersAgain()
        {
            OpenMenu();
            Host.Tap(LoginButton);
            var login = Shown<UILogin>();
            Host.Tap(Button(login, "Google"));
            // With no sign-in service, the Google attempt ends cancelled: the panel stays open, OK
            // can be tapped again, and no child is greeted.
            Assert.True(login.gameObject.activeSelf && Button(login, "OK").interactable);
            Assert.Null(ShownName);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void TheParentalGateOpensContactUsOnlyForTheRightAnswer(bool right)
        {
            OpenMenu();
            TapInBurger(b => b.ContactSelectButton);
            var gate = Shown<UIParentalGate>();
            // The argument 0 is used for the right case and 1 for a wrong one.
            AnswerGate(right ? 0 : 1);
            // A wrong answer leaves the gate open and shows no contact popup.
            Assert.Equal(!right, gate.gameObject.activeSelf);
            Assert.Equal(right, Shown<UIContactUs>() != null);
        }

        [Fact]
        public void ContactUsOpensTheFeedbackMailAndBothClose()
        {
            OpenMenu();
            TapInBurger(b => b.ContactSelectButton);
            AnswerGate();
            var contact = Shown<UIContactUs>();
            Host.Tap(Button(contact, "Email"));
            var mail = Shown<UIEmailFeedback>();
            Type(mail, "Message", "Terima kasih");
            Host.Tap(Button(mail, "Send"));
            // The last opened URL is a mailto link whose body is the message URL-encoded, with its
            // space written as %20.
            Assert.Equal("mailto:halo@contoh.id?body=Terima%20kasih", Application.OpenedUrls.Last());
            Assert.False(mail.gameObject.activeSelf);
            Host.Tap(Button(contact, "Close"));
            Assert.False(contact.gameObject.activeSelf);
        }

        [Fact]
        public void TheReviewAskedForAfterAGameIsKeptAnsweredAndNotAskedAgain()
        {
            // With this flag set, opening the menu shows the review question.
            Singleton<GameData>.Instance.ShowReviewOnLoad = true;
            OpenMenu();
            var review = Shown<UIAskReview>();
            Host.Tap(Button(review, "No"));
            Assert.False(review.gameObject.activeSelf);
            // Answering No closes the question and saves ReviewStatus 1, which keeps it from being
            // asked again.
            Assert.Equal(1, PlayerPrefs.GetInt("ReviewStatus"));

            Singleton<GameData>.Instance.ShowReviewOnLoad = true; // as the next games set it
            OpenMenu();
            Assert.Null(Shown<UIAskReview>());
        }

        [Theory]
        [InlineData("ibu@contoh.id", "salah", "Email atau password salah")]
        [InlineData("ayah@contoh.id", "rahasia", "Email atau password salah")]
        [InlineData("ibu@contoh.id", "", "Username atau Password tidak boleh kosong")]
        public void AFailedLoginShowsItsErrorAndTheGuestPlaysOn(string email, string password, string error)
        {
            OpenMenu();
            LogIn(email, password);
            // Each failure case must end with its own error text on the panel.
            Assert.True(Engine.RunUntil(() => ErrorShown == error, 5f));
            Assert.Null(ShownName);
            // A failed login never binds the account to this device.
            Assert.Null(_account.Device);
        }
    }
}
