/*
 * Runs the main menu scene. Awake creates the shared singletons and reads the guest and review
 * flags from PlayerPrefs. Start sets up back-button actions and event callbacks, then loads the
 * arc list. When that list loads, the InitView coroutine builds the menu slider and picks a login
 * path. Login, device validation, user loading and child loading form a chain of callbacks from
 * LoginManager and PlayerDataManager that ends in GoToFirstMenu, which picks a screen from the
 * last scene type. ChangeScreen fires Animator triggers and keeps the HardButtonManager
 * back-action stack in step, while animation events come back as string keys that open worlds,
 * toggle input and run progress checks.
 */
using LansaRen.Core.Base;
using LansaRen.PHPServerConn.HttpRequest.Experimental;
using LansaRen.PHPServerConn.HttpRequest.GARRETRA;
using LansaRen.PHPServerConn.HttpRequest.User;
using com.kleberswf.lib.core;
using DG.Tweening;
using GARRETRA.AssetBundleSystem;
using GARRETRA.Data;
using GARRETRA.MiniGame;
using GARRETRA.PAC;
using GARRETRA.Utility;
using GARRETRA.Experimental;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace GARRETRA
{
	/// <summary>
	/// Other code reaches the one live instance through Singleton&lt;MainMenuManager&gt;.Instance,
	/// and this class calls itself that way inside several popup callbacks.
	/// </summary>
	public class MainMenuManager : Singleton<MainMenuManager>
	{
		/// <summary>
		/// Screen identifiers passed to ChangeScreen and stored in _fromMenu and _toMenu. None
		/// stands for "no menu screen", either on a direct entry or when leaving to play content.
		/// TitleFirstTimePlay, TitleContinueLastEpisode and GetKado are used only as _fromMenu
		/// values that pick the branch after season bundles load. AR and ColoringAR pick the loader
		/// in LoadAROrColoringAR.
		/// </summary>
		public enum Menu
		{
			Title, Main, Episode, MiniGame, Comic, None,
			TitleFirstTimePlay, TitleContinueLastEpisode, GetKado,
			AR, ColoringAR
		}

		[Header("Panel")]
		[SerializeField] private GameObject _goodbyePanel;

		[Header("Button")]
		[SerializeField] private Button _playButton;
		[SerializeField] private Button _backInEpisodeSelectionButton;
		[SerializeField] private Button _settingButton;
		[SerializeField] private Button _storeButton;
		[SerializeField] private Button _backInMainMenuButton;
		/// <summary>
		/// InitVipView sets its sprite to _vipBukit for a VIP parent and to _freeBukit otherwise.
		/// </summary>
		[SerializeField] private Image _bukitRenderer;

		/// <summary>
		/// InitPlayerInformationView shows this with a greeting built from the playing child's name
		/// while a player is logged on, and hides it otherwise.
		/// </summary>
		[SerializeField] private GameObject _idHolder;

		/// <summary>
		/// InitView gives the slider four click actions: the episode menu, mini games, the external
		/// AR app prompt and comics. GoToFirstMenu jumps it to a slot by index when the player
		/// returns from another scene.
		/// </summary>
		[SerializeField] private LoopItemSlider _mainMenuItemSlider;

		[Header("Prefab")]
		[SerializeField] private GameObject _floatingTextEffectPrefab;
		[SerializeField] private UIInfo _UIInfo;
		/// <summary>
		/// ShowSelectSeason instantiates a new copy of this prefab on every call and fills it with
		/// one _UISeasonItemPrefab instance per season.
		/// </summary>
		[SerializeField] private UISelectSeason _UISelectSeasonPrefab;
		[SerializeField] private UISeasonItem _UISeasonItemPrefab;
		[SerializeField] private UIKado _UIKadoPrefab;
		[SerializeField] private UINewSeason _UINewSeasonPrefab;

		[Header("Other")]
		[SerializeField] private Animator _menuTransitionAnim;
		/// <summary>
		/// Shown in the success popups after registering and after a forgot-password request.
		/// </summary>
		[SerializeField] private Sprite _succcessIcon;

		/// <summary>
		/// Public so other code can read the free and VIP hill sprites that InitVipView switches
		/// between.
		/// </summary>
		[SerializeField] public Sprite _freeBukit;
		[SerializeField] public Sprite _vipBukit;

		/// <summary>
		/// SetMiniGameStar indexes this array by a grinding progress StarState, so it needs one
		/// sprite for every state that value can take.
		/// </summary>
		[SerializeField] private Sprite[] _miniGameStars;

		/// <summary>
		/// The menu Animator's animation events arrive here as string keys and are handled by
		/// OnEventMainMenuAnimationRaises, which is subscribed in AttachCallback.
		/// </summary>
		[SerializeField] private AnimationEventBroadcaster _mainMenuAnimationEventBroadcaster;

		[SerializeField] private EpisodeWorldManager _episodeWorldManager;

		[SerializeField] private Canvas _UICanvas;
		[SerializeField] private FadeScreenCanvas _fadeScreen;

		[SerializeField] private Color _miniGameBorderColorForFree;
		[SerializeField] private Color _miniGameBorderColorForPremium;

		/// <summary>
		/// Shows the playing child's EnergiKebaikan. InitPlayerInformationView and
		/// UpdateEnergiKebaikan copy the value in and refresh the view.
		/// </summary>
		[SerializeField] private DefaultScoreView _energiKebaikan;

		/// <summary>
		/// InitVipView keeps exactly one of _vip and _nonVip active.
		/// </summary>
		[SerializeField] private GameObject _vip;
		[SerializeField] private GameObject _nonVip;

		/// <summary>
		/// The On variants style selectable season items in ShowSelectSeason. The Off variants
		/// style locked ones.
		/// </summary>
		[SerializeField] private Sprite _seasonTitleBgOn;
		[SerializeField] private Sprite _seasonTitleBgOff;
		[SerializeField] private Sprite _seasonNumberBgOn;
		[SerializeField] private Sprite _seasonNumberBgOff;
		[SerializeField] private Color _seasonItemColorOn;
		[SerializeField] private Color _seasonItemColorOff;
		[SerializeField] private Color _seasonTitleTextColorOn;
		[SerializeField] private Color _seasonTitleTextColorOff;
		/// <summary>
		/// The drum plays when the gift popup opens. OnMeledak stops it and plays the burst sound
		/// in its place.
		/// </summary>
		[SerializeField] private AudioDetail _drumSFX;
		[SerializeField] private AudioDetail _meledakSFX;

		[SerializeField] private ParentMenuManager _parentMenuManager;

		[SerializeField] private Timer _smsTimer;

		[Header("UI Login")]
		[SerializeField] private RectTransform _UILoginHolder;
		[SerializeField] private UISelectChild _UISelectChildPrefab;

		[SerializeField] private BurgerMenuController _burgerMenuController;

		/// <summary>
		/// UpdateSelectEpisodeView looks up entries by ArcData.Id. The id must already be a key,
		/// because the dictionary indexer throws on a missing key before the null check is reached.
		/// </summary>
		private Dictionary<string, UIArcItem> _UIArcs = new Dictionary<string, UIArcItem>();
		private HashSet<string> _currentDownloadedMiniGameUI = new HashSet<string>();
		/// <summary>
		/// Hold mini-game UI bookkeeping. OnDestroy clears these references.
		/// </summary>
		private Queue<MiniGameData> _needLoadedMiniGameUI = new Queue<MiniGameData>();

		/// <summary>
		/// Reused by every confirm popup. OnSendUnlockArcRequestCompleted closes it on success, so
		/// it must still point at the unlock confirmation when that reply arrives.
		/// </summary>
		private UIConfirm _UIConfirm;
		private UILogin _UILogin;
		private UISelectChild _UISelectChild;
		private UIMiniGameItem _firstMiniGame;
		/// <summary>
		/// Replaced on every ShowSelectSeason. SelectSeason closes it, and OnLoginSuccess closes it
		/// only when its animator reports it open.
		/// </summary>
		private UISelectSeason _UISelectSeasonPopup;
		private UIKado _UIKado;
		private UIInputPhoneNumber _UIInputPhoneNumber;
		private UIConfirmDataDifferent _UIConfirmDataDifferent;
		private UILoginIOS _UILoginIOS;
		private UIRegister _UIRegister;
		private UIInputPassword _UIInputPassword;
		private UIInputName _UIInputName;
		private UIForgotPassword _UIForgotPassword;
		private UISelamat _UISelamat;
		/// <summary>
		/// Overwritten each time a gate is shown. Each caller sets OnCorrectAnswer on the newest
		/// gate right after creating it.
		/// </summary>
		private UIParentalGate _parentalGate;
		/// <summary>
		/// Created once, either lazily by the store buttons or by a completed login, and later
		/// reopened. CheckPengumumanInfo skips the announcement popup while this or _UIContactUs
		/// exists.
		/// </summary>
		private UIPurchasing _UIPurchasing;
		private UIContactUs _UIContactUs;
		private string _email;
		private string _password;
		private bool _prevNextArcClicked;
		/// <summary>
		/// CancelRequest sets this to true. GoToEpisodeMenu, GoToMiniGameMenu, LoadAR and
		/// LoadColoringAR set it back to false. The asynchronous handlers check it, so results that
		/// arrive after a cancel are dropped.
		/// </summary>
		private bool _ignoreResultRequest;

		/// <summary>
		/// Backing field for EnabledAction. It is serialized, so its first value comes from the
		/// inspector until code sets it.
		/// </summary>
		[SerializeField] private bool _enabledAction;
		private bool _UIMiniGamesInitilized;
		private bool _enableSendSMS;

		private int _currentIndexShowedArc;
		private int _currentIndexShowedMiniGames;

		/// <summary>
		/// Progress counters for the download popup. Each finished step adds 1 to
		/// _totalCompleteTask, and OnProgressUpdate shows (_totalCompleteTask + current progress) /
		/// _totalTask. For example, with 5 tasks, 2 done and the current one at 0.5, it shows 2.5 /
		/// 5 = 50%.
		/// </summary>
		private float _totalCompleteTask;
		private float _totalTask;
		/// <summary>
		/// _fromMenu picks what happens once season bundles or mini games are ready. _toMenu picks
		/// AR or ColoringAR once camera permission is settled.
		/// </summary>
		private Menu _fromMenu;
		private Menu _toMenu;

		/// <summary>
		/// Animator trigger names passed to SetTrigger by string, so each must match a parameter in
		/// the menu Animator exactly.
		/// </summary>
		private const string _titleToMainMenuAnimKey = "Title To Main Menu";
		private const string _mainMenuToEpisodeAnimKey = "Main Menu To Episode";
		private const string _episodeToMainMenuEpisodeAnimKey = "Episode To Main Menu";
		private const string _episodeSelectedAnimKey = "Episode Selected";
		private const string _mainMenuToMiniGamesAnimKey = "Main Menu To Mini Games";
		private const string _miniGamesToMainMenuAnimKey = "Mini Games To Main Menu";
		private const string _miniGamesSelected = "Mini Games Selected";
		private const string _mainMenuToComicsAnimKey = "Main Menu To Comics";
		private const string _comicsToMainMenuAnimKey = "Comics To Main Menu";
		private const string _toMainMenuDirectlyAnimKey = "To Main Menu Directly";
		private const string _toSelectEpisodeDirectlyAnimKey = "To Select Episode Directly";
		private const string _comicsSelected = "Comics Selected";
		private const string _openAchievementAnimKey = "Open Achievement";
		private const string _titleAnimKey = "Title";
		private const string _toSelectMiniGameDirectlyAnimKey = "To Select Mini Game Directly";
		private const string _waitingAnimKey = "Waiting";
		private const string _showMainMenuAnimKey = "Show Main Menu";
		private const string _hideMainMenuAnimKey = "Hide Main Menu";
		private const string _showTitleScreenAnimKey = "Show Title Screen";
		private const string _hideTitleScreenAnimKey = "Hide Title Screen";
		private const string _enterMainMenuAnimKey = "Enter Main Menu";
		private const string _exitMainMenuAnimKey = "Exit Main Menu";

		public ParentMenuManager ParentMenu
		{
			get
			{
				return _parentMenuManager;
			}
		}

		/// <summary>
		/// Setting this also sets whether the general reminder may open, so reminders stay shut
		/// while menu input is disabled. Update and several entry points return early while it is
		/// false.
		/// </summary>
		public bool EnabledAction
		{
			get
			{
				return _enabledAction;
			}
			set
			{
				Singleton<UIGeneral>.Instance.Reminder.CanOpenReminder = value;
				_enabledAction = value;
			}
		}

		public EpisodeWorldManager EpisodeWorld
		{
			get
			{
				return _episodeWorldManager;
			}
		}

		public RectTransform LoginHolder
		{
			get { return _UILoginHolder; }
		}

		/// <summary>
		/// PopLastAction compares the top of the back-action stack against these fields by
		/// reference. InitAction creates them once, and those same instances are what gets pushed.
		/// </summary>
		private UnityEngine.Events.UnityAction OpenExitPopupAction;
		private UnityEngine.Events.UnityAction CloseExitPopupAction;
		private UnityEngine.Events.UnityAction CloseAchievementPanelAction;
		private UnityEngine.Events.UnityAction CloseLoginPanelAction;
		private UnityEngine.Events.UnityAction CloseRegisterPanelAction;
		private UnityEngine.Events.UnityAction CloseErrorMessagePopupAction;
		private UnityEngine.Events.UnityAction CloseSelectMiniGameMenuAction;
		private UnityEngine.Events.UnityAction CloseSelectEpisodeMenuAction;
		private UnityEngine.Events.UnityAction CloseMainMenuAction;

		/// <summary>
		/// Holds the enumerator that GoToEpisodeMenu starts. Handlers set it to null when a load
		/// ends, and CancelRequest stops coroutines only while it is non-null.
		/// </summary>
		private IEnumerator DownloadCoroutine;

		/// <summary>
		/// OnLoadChildSuccess pops one extra back action for each of these flags that is true, then
		/// clears the flag.
		/// </summary>
		public bool UiMinigameWasOpen;
		public bool UiComicWasOpen;
		public bool ParentAltWasUsed;

		/// <summary>
		/// Kept in fields so the completion handlers can unsubscribe from the same request instance
		/// they subscribed to.
		/// </summary>
		private GetArcLockStatusListRequest _getArcLockStatusList;
		private GetRealLifeQuestProgressListRequest _getRealLifeQuestProgressList;

		/// <summary>
		/// Static, so it outlives a scene reload. Awake sets it to true, and Play goes past the
		/// saved-episode check only while it is true.
		/// </summary>
		private static bool _hasLogin;

		public UIParentalGate ParentalGate
		{
			get
			{
				return _parentalGate;
			}
			set
			{
				_parentalGate = value;
			}
		}

		/// <summary>
		/// Runs before Start. It prepares shared singletons and global settings so that Start and
		/// AttachCallback can subscribe to them.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
			// Stops the device screen from dimming or sleeping while the game runs.
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
			
			_hasLogin = true;
			
			_enableSendSMS = true;

			// Requires a StandaloneInputModule in the scene. FindObjectOfType returns null when
			// there is none, and the next line would then throw.
			StandaloneInputModule standaloneInputModule = FindObjectOfType<StandaloneInputModule>();
			standaloneInputModule.forceModuleActive = true;

			// Reaches each singleton's Instance early, before Start, where AttachCallback
			// subscribes to several of them.
			Singleton<UIGeneral>.Instance.Touch();
			Singleton<FiniteStateMachine>.Instance.Touch();
			Singleton<PlayEpisodeAfterGiveUpFSM>.Instance.Touch();
			Singleton<PlayerDataManager>.Instance.Touch();
			Singleton<ContentDataManager>.Instance.Touch();
			Singleton<LoginManager>.Instance.Touch();
			Singleton<UniAndroidPermission>.Instance.Touch();
			OfflineGuestData.Instance.Test();
			Singleton<ContentDataManager>.Instance.UnloadUnusedResources();
			// A comic still marked current from a comic scene has its bundle unloaded and the
			// reference cleared, so returning to the menu does not keep it loaded.
			if (Singleton<GameData>.Instance.CurrentComic != null)
			{
				Singleton<AssetBundleManager>.Instance.UnloadComic(Singleton<GameData>.Instance.CurrentComic);
				Singleton<GameData>.Instance.CurrentComic = null;
			}
			// A missing key means the player has never logged in here, so GuestMode defaults to 1,
			// which the code treats as guest.
			if(PlayerPrefs.HasKey("GuestMode"))
			{
				Singleton<GameData>.Instance.GuestMode = PlayerPrefs.GetInt("GuestMode");
			}
			else
			{
				Singleton<GameData>.Instance.GuestMode = 1;
			}
			// ReviewStatus defaults to 0. ShowAskReview shows nothing once this is 1.
			if(PlayerPrefs.HasKey("ReviewStatus"))
			{
				Singleton<GameData>.Instance.ReviewStatus = PlayerPrefs.GetInt("ReviewStatus");
			}
			else
			{
				Singleton<GameData>.Instance.ReviewStatus = 0;
			}
		}

		/// <summary>
		/// Runs after every Awake, so the singletons touched there exist. The order inside matters:
		/// the actions are created, then callbacks are attached, and only then does content loading
		/// start.
		/// </summary>
		private void Start()
		{
			Singleton<GameData>.Instance.CurrentSceneType = SceneType.Menu;

			// InitAction must run before the push, because it creates OpenExitPopupAction. Left at
			// the bottom of the stack, that action makes Escape at the top menu level open the
			// exit popup.
			InitAction();
			Singleton<HardButtonManager>.Instance.PushAction(OpenExitPopupAction);
			Singleton<PlayerDataManager>.Instance.ResetBusyStatus();
			Singleton<AudioManager>.Instance.SetVolumeBGM(0.8f);

			Singleton<AssetBundleManager>.Instance.StopEpisodesBackground();

			// Attached before LoadArcsStart, so login and data events raised during the startup
			// chain reach this object.
			AttachCallback();

			// This loading panel stays up until a later handler in the login chain closes it.
			// Several handlers check IsLoading to tell startup apart from a user-started action.
			Singleton<UIGeneral>.Instance.Loading.ShowLoadingPanel(true);

			Singleton<UIGeneral>.Instance.Exit.InitView("Kamu yakin ingin keluar dari game?", string.Empty);

			// Destroys the GameObject of every Reporter found in the scene.
			Reporter[] reporters = FindObjectsOfType<Reporter>();
			if (reporters != null)
			{
				foreach (Reporter reporter in reporters)
				{
					Destroy(reporter.gameObject);
				}
			}
			
			// Starts the startup chain: arcs load, then OnLoadArcsStartCompleted, then
			// OnLoadPlayerDataSuccess, then InitView.
			LoadArcsStart();
		}

		/// <summary>
		/// Unsubscribes before clearing fields, because DeattachCallback still reads
		/// _mainMenuAnimationEventBroadcaster. After that, serialized and popup references are set
		/// to null.
		/// </summary>
		protected override void OnDestroy()
		{
			base.OnDestroy();
			DeattachCallback();
			_goodbyePanel = null;
			_playButton = null;
			_backInEpisodeSelectionButton = null;
			_settingButton = null;
			_storeButton = null;
			_bukitRenderer = null;
			_idHolder = null;
			_mainMenuItemSlider = null;
			_floatingTextEffectPrefab = null;
			_UIInfo = null;
			_UISelamat = null;
			_UIConfirm = null;
			_UISelectSeasonPrefab = null;
			_UISeasonItemPrefab = null;
			_UIKadoPrefab = null;
			_UINewSeasonPrefab = null;
			_menuTransitionAnim = null;
			_succcessIcon = null;
			_freeBukit = null;
			_vipBukit = null;
			_miniGameStars = null;
			_mainMenuAnimationEventBroadcaster = null;
			_episodeWorldManager = null;
			_UICanvas = null;
			_fadeScreen = null;
			_energiKebaikan = null;
			_vip = null;
			_nonVip = null;
			_seasonTitleBgOn = null;
			_seasonTitleBgOff = null;
			_parentMenuManager = null;
			_smsTimer = null;
			_drumSFX = null;
			_meledakSFX = null;
			_UILoginHolder = null;
			_UISelectChildPrefab = null;
			_UILogin = null;
			_UISelectChild = null;
			_firstMiniGame = null;
			_UISelectSeasonPopup = null;
			_UIKado = null;
			_UIInputPhoneNumber = null;
			_UIConfirmDataDifferent = null;
			_UILoginIOS = null;
			_UIRegister = null;
			_UIInputPassword = null;
			_UIArcs = null;
			_currentDownloadedMiniGameUI = null;
			_needLoadedMiniGameUI = null;
		}

		/// <summary>
		/// Escape, which Unity also reports for the Android back button, is acted on only while no
		/// loading panel is up and input is enabled. GetKeyUp makes one press count once.
		/// </summary>
		private void Update()
		{
			if (Singleton<UIGeneral>.Instance.Loading.IsLoading || !EnabledAction) return;

			if (Input.GetKeyUp(KeyCode.Escape))
			{
				PopLastAction();
			}
		}

		/// <summary>
		/// Peeks at the back-action stack rather than popping it. The exit open and close actions
		/// swap places on top, so the next Escape does the opposite. Other actions stay on the
		/// stack and run. Those built in InitAction call ChangeScreen, which pops them itself.
		/// </summary>
		private void PopLastAction()
		{
			UnityEngine.Events.UnityAction lastAction = Singleton<HardButtonManager>.Instance.PeekLastAction();

			if(lastAction == null)
			{
				return;
			}

			// The swap happens before the action runs. For example, with OpenExitPopupAction on
			// top, Escape replaces it with CloseExitPopupAction and then opens the popup, so the
			// next Escape closes it.
			if (lastAction == OpenExitPopupAction)
			{
				Singleton<HardButtonManager>.Instance.PopLastAction();
				Singleton<HardButtonManager>.Instance.PushAction(CloseExitPopupAction);
			} 
			else if(lastAction == CloseExitPopupAction)
			{
				Singleton<HardButtonManager>.Instance.PopLastAction();
				Singleton<HardButtonManager>.Instance.PushAction(OpenExitPopupAction);
			}
			lastAction();

		}

		/// <summary>
		/// Handles the "UnlockEpisodeCheatActivated" state-machine key. For every content arc the
		/// playing child has progress for, it unlocks the arc, marks it played and unlocks each of
		/// its episodes. Arcs without progress are skipped.
		/// </summary>
		private void UnlockAllEpisodes()
		{
			for(int i=0; i<Singleton<ContentDataManager>.Instance.Arcs.Count; i++)
			{
				PlayerProgress.ArcProgress arcProgress = Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.GetArcProgress(Singleton<ContentDataManager>.Instance.Arcs[i].MongoId);
				if(arcProgress != null)
				{
					
					arcProgress = Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.GetArcProgress(Singleton<ContentDataManager>.Instance.Arcs[i].MongoId);
					arcProgress.Unlock();
					arcProgress.MarkPlayed();
					Dictionary<string, PlayerProgress.EpisodeProgress>.Enumerator episodeProgressEnumerator = arcProgress.EpisodesDict.GetEnumerator();
					while(episodeProgressEnumerator.MoveNext())
					{
						episodeProgressEnumerator.Current.Value.Unlock();
					}
				}
			}
		}

		/// <summary>
		/// Builds the reusable back actions and the button listeners. It runs once from Start, and
		/// the action instances it creates are the ones PopLastAction compares against.
		/// </summary>
		private void InitAction()
		{
			// Each wrapper from HardButtonManager.CreateAction becomes the stored identity that is
			// pushed, peeked and compared later.
			OpenExitPopupAction = HardButtonManager.CreateAction(Singleton<UIGeneral>.Instance.Exit.Open);
			CloseExitPopupAction = HardButtonManager.CreateAction(Singleton<UIGeneral>.Instance.Exit.Close);
			CloseErrorMessagePopupAction = HardButtonManager.CreateAction(Singleton<UIErrorMessage>.Instance.Close);

			// These back actions reverse a screen move. Calling ChangeScreen with the reverse pair
			// also pops the action that was pushed when the screen was entered.
			CloseSelectMiniGameMenuAction = HardButtonManager.CreateAction(new UnityEngine.Events.UnityAction(
				delegate
				{
					ChangeScreen(Menu.MiniGame, Menu.Main);
				}));

			CloseSelectEpisodeMenuAction = HardButtonManager.CreateAction(new UnityEngine.Events.UnityAction(
				delegate
				{
					ChangeScreen(Menu.Episode, Menu.Main);
				}));

			CloseMainMenuAction = HardButtonManager.CreateAction(new UnityEngine.Events.UnityAction(
				delegate
				{
					ChangeScreen(Menu.Main, Menu.Title);
				}));

			_playButton.onClick.AddListener(
				delegate
				{
					Play();
				});

			UIUtility.SetButtonAction(_settingButton, delegate
			{
				_burgerMenuController.Open();
				
			});

			// The purchase window is created on the first tap and only reopened with Open(false)
			// after that.
			UIUtility.SetButtonAction(_storeButton, delegate
			{
				Singleton<AnalyticsManager>.Instance.Click("DirectIAPButton");
				if(_UIPurchasing==null){
					_UIPurchasing = ShowPurchaseWindow(_UILoginHolder);
				} else {
					_UIPurchasing.Open(false);
				}
			});

			// Guarded by EnabledAction, so this button does nothing while a transition or request
			// has input disabled.
			UIUtility.SetButtonAction(_backInEpisodeSelectionButton, delegate
			{
				if (!EnabledAction) return;

				ChangeScreen(Menu.Episode, Menu.Main);
			});

			// Confirm quits after a goodbye panel. Cancel closes the popup and restores the
			// exit-open action on the back stack.
			Singleton<UIGeneral>.Instance.Exit.SetConfirmExitBtnAction(ConfirmExitGame);
			Singleton<UIGeneral>.Instance.Exit.SetCancelExitBtnAction(CloseExitPopup);

			UIUtility.SetButtonAction(_backInMainMenuButton, delegate
			{
				ChangeScreen(Menu.Main, Menu.Title);
			});
		}

		/// <summary>
		/// Subscribes to every event the login chain and the sub-menus raise. DeattachCallback
		/// reverses these subscriptions in OnDestroy.
		/// </summary>
		private void AttachCallback()
		{
			Singleton<LoginManager>.Instance.OnForgotPasswordSuccess += OnForgotPasswordSuccess;
			Singleton<LoginManager>.Instance.OnForgotPasswordFailed += OnForgotPasswordFailed;
			Singleton<LoginManager>.Instance.OnSetPasswordFailed += OnSetPasswordFailed;

			// Assigned with = rather than +=, so it replaces any earlier handler. Closing the
			// download popup then cancels pending loads through CancelRequest.
			Singleton<UIDownloadContent>.Instance.OnClosed = CancelRequest;

			_mainMenuAnimationEventBroadcaster.OnEventRaises += OnEventMainMenuAnimationRaises;

			Singleton<FiniteStateMachine>.Instance.OnEventRaises += OnFiniteStateEventRaises;
			Singleton<PlayEpisodeAfterGiveUpFSM>.Instance.OnEventRaises += OnFiniteStateEventRaises;

			Singleton<PlayerDataManager>.Instance.OnValidateDeviceSuccess += OnValidateDeviceSuccess;
			Singleton<PlayerDataManager>.Instance.OnValidateDeviceFailed += OnValidateDeviceFailed;
			// The device-validation failure, device-register failure and user-load failure events
			// all share OnLoginFailed, so each resets the login state the same way.
			Singleton<PlayerDataManager>.Instance.OnValidateDeviceLoginFailed += OnLoginFailed;
			Singleton<PlayerDataManager>.Instance.OnInvalidDeviceLogin += OnInvalidDeviceLogin;
			Singleton<PlayerDataManager>.Instance.OnRegisterDeviceLoginSuccess += OnRegisterDeviceLoginSuccess;
			Singleton<PlayerDataManager>.Instance.OnRegisterDeviceLoginFailed += OnLoginFailed;
			Singleton<PlayerDataManager>.Instance.OnLoadUserSuccess += OnLoadUserSuccess;
			Singleton<PlayerDataManager>.Instance.OnLoadUserFailed += OnLoginFailed;
			Singleton<PlayerDataManager>.Instance.OnLoadChildSuccess += OnLoadChildSuccess;
			Singleton<PlayerDataManager>.Instance.OnLoadChildFailed += OnLoadChildFailed;

			Singleton<ComicMenuManager>.Instance.OnOpened += OnComicMenuOpened;
			Singleton<ComicMenuManager>.Instance.OnClosed += OnComicMenuClosed;
			// Also assigned with =, so it replaces any earlier handler. A loaded comic starts the
			// scene switch in OnLoadComicSuccess.
			Singleton<ComicMenuManager>.Instance.OnComicLoaded = comic => StartCoroutine(OnLoadComicSuccess(comic));
			// The encyclopedia and collection menus reuse the comic handlers, which hide the main
			// menu on open and show it again on close.
			Singleton<EnsiklopediaMenuManager>.Instance.OnOpened += OnComicMenuOpened;
			Singleton<EnsiklopediaMenuManager>.Instance.OnClosed += OnComicMenuClosed;
			Singleton<KoleksiMenuManager>.Instance.OnOpened += OnComicMenuOpened;
			Singleton<KoleksiMenuManager>.Instance.OnClosed += OnComicMenuClosed;
			Singleton<MiniGameMenuManager>.Instance.OnOpened += OnMiniGameOpened;
			Singleton<MiniGameMenuManager>.Instance.OnClosed += OnMiniGameClosed;
		}

		/// <summary>
		/// Removes the handlers that AttachCallback added with +=. The two handlers set with = are
		/// left in place.
		/// </summary>
		private void DeattachCallback()
		{
			try
			{
				Singleton<LoginManager>.Instance.OnForgotPasswordSuccess -= OnForgotPasswordSuccess;
				Singleton<LoginManager>.Instance.OnForgotPasswordFailed -= OnForgotPasswordFailed;
				Singleton<LoginManager>.Instance.OnSetPasswordFailed -= OnSetPasswordFailed;

				_mainMenuAnimationEventBroadcaster.OnEventRaises -= OnEventMainMenuAnimationRaises;

				Singleton<FiniteStateMachine>.Instance.OnEventRaises -= OnFiniteStateEventRaises;
				Singleton<PlayEpisodeAfterGiveUpFSM>.Instance.OnEventRaises -= OnFiniteStateEventRaises;

				Singleton<PlayerDataManager>.Instance.OnValidateDeviceSuccess -= OnValidateDeviceSuccess;
				Singleton<PlayerDataManager>.Instance.OnValidateDeviceFailed -= OnValidateDeviceFailed;
				Singleton<PlayerDataManager>.Instance.OnValidateDeviceLoginFailed -= OnLoginFailed;
				Singleton<PlayerDataManager>.Instance.OnInvalidDeviceLogin -= OnInvalidDeviceLogin;
				Singleton<PlayerDataManager>.Instance.OnRegisterDeviceLoginSuccess -= OnRegisterDeviceLoginSuccess;
				Singleton<PlayerDataManager>.Instance.OnRegisterDeviceLoginFailed -= OnLoginFailed;
				Singleton<PlayerDataManager>.Instance.OnLoadUserSuccess -= OnLoadUserSuccess;
				Singleton<PlayerDataManager>.Instance.OnLoadUserFailed -= OnLoginFailed;
				Singleton<PlayerDataManager>.Instance.OnLoadChildSuccess -= OnLoadChildSuccess;
				Singleton<PlayerDataManager>.Instance.OnLoadChildFailed -= OnLoadChildFailed;

				Singleton<ComicMenuManager>.Instance.OnOpened -= OnComicMenuOpened;
				Singleton<ComicMenuManager>.Instance.OnClosed -= OnComicMenuClosed;
				Singleton<EnsiklopediaMenuManager>.Instance.OnOpened -= OnComicMenuOpened;
				Singleton<EnsiklopediaMenuManager>.Instance.OnClosed -= OnComicMenuClosed;
				Singleton<KoleksiMenuManager>.Instance.OnOpened -= OnComicMenuOpened;
				Singleton<KoleksiMenuManager>.Instance.OnClosed -= OnComicMenuClosed;
				Singleton<MiniGameMenuManager>.Instance.OnOpened -= OnMiniGameOpened;
				Singleton<MiniGameMenuManager>.Instance.OnClosed -= OnMiniGameClosed;
			}
			catch (System.Exception)
			{

			}
		}

        /// <summary>
        /// Started once the arcs have loaded. It wires the burger menu and the slider, then picks a
        /// login path from GuestMode, the saved login and whether a player is already logged on.
        /// </summary>
        IEnumerator InitView()
        {

			_burgerMenuController.Init();
			// The voucher entry sits behind a parental gate. A guest is sent to the login panel
			// with OpenVoucherAfterLogin set, so the voucher input opens once login finishes. A
			// logged-in parent gets the voucher input at once.
			_burgerMenuController.KodeVoucherButton.onClick.AddListener(() =>
			{
				Singleton<AnalyticsManager>.Instance.Click("BurgerMenuVoucher");
				_parentalGate = ShowParentalGate(Singleton<MainMenuManager>.Instance.LoginHolder);
				_parentalGate.OnCorrectAnswer = delegate
				{
					if(Singleton<GameData>.Instance.GuestMode == 1){
						Singleton<MainMenuManager>.Instance.ShowLoginPanel();
						Singleton<GameData>.Instance.OpenVoucherAfterLogin = true;
						UnityEngine.Events.UnityAction OnLoginCanceled = delegate{
							Singleton<MainMenuManager>.Instance.CloseLoginHardBtn();
						};
						// Pushed so that Escape while the login panel is open closes it instead of
						// running the action underneath.
						Singleton<HardButtonManager>.Instance.PushAction(OnLoginCanceled);
					} else {
						ParentMenu.OpenInputVocPopup();
					}
				};
			});

			_burgerMenuController.StoreButton.onClick.AddListener(() =>
			{
				Singleton<AnalyticsManager>.Instance.Click("BurgerMenuIAP");
				if(_UIPurchasing==null){
					_UIPurchasing = ShowPurchaseWindow(_UILoginHolder);
				} else {
					_UIPurchasing.Open(false);
				}
			});

			_burgerMenuController.AnnouncementButton.onClick.AddListener(() =>
			{
				Singleton<AnalyticsManager>.Instance.Click("OpenBurgerMenu");
				// The first callback does nothing. The second runs when the announcement center
				// closes: it restores the analytics page and then checks for unlocked-season
				// gifts.
				Singleton<AnnouncementCenterManager>.Instance.OpenUIAnnouncementCenterPopup(delegate
				{
					
				}, delegate
				{
					Singleton<AnalyticsManager>.Instance.CurrentPage("MainMenu");
					CheckUnlockedSeasonInfo();
				});
			});

			_burgerMenuController.InListSettingButton.onClick.AddListener(() =>
			{
				Singleton<AnalyticsManager>.Instance.Click("BurgerMenuSettings");
				OpenSettingPanel();
			});

			// The contact panel opens only after the parental gate is answered correctly.
			_burgerMenuController.ContactSelectButton.onClick.AddListener(() =>
			{
				Singleton<AnalyticsManager>.Instance.Click("BurgerMenuSettings");
				_parentalGate = ShowParentalGate(Singleton<MainMenuManager>.Instance.LoginHolder);
				_parentalGate.OnCorrectAnswer = delegate
				{
					OpenContactSelectPanel();
				};
			});

			// Slider actions in slot order: 0 opens the episode menu from Main, 1 opens mini
			// games, 2 asks to confirm, then shows a parental gate and then launches the separate
			// AR app, 3 opens comics.
			_mainMenuItemSlider.Init(new UnityEngine.Events.UnityAction[] {
            new UnityEngine.Events.UnityAction(delegate ()
			{
				GoToEpisodeMenu(Menu.Main);
			}),
            new UnityEngine.Events.UnityAction(delegate ()
			{
				Singleton<MiniGameMenuManager>.Instance.OpenUIMiniGame();
			}),
			new UnityEngine.Events.UnityAction(delegate ()
			{
				// The confirm popup is stored in _UIConfirm, so the gate's success callback can
				// close it after the external app is launched.
				_UIConfirm = UIUtility.ShowUIConfirmPopup(_UILoginHolder,
				"Kamu akan diarahkan menuju aplikasi Game Anak Sholeh AR.",
				delegate 
				{
					_parentalGate = ShowParentalGate(Singleton<MainMenuManager>.Instance.LoginHolder);
					_parentalGate.OnCorrectAnswer = delegate
					{
						OutsideAppCaller.LaunchStandaloneAR();
						_UIConfirm.Close();
					};
					
				}, null);
			}),
			new UnityEngine.Events.UnityAction(delegate ()
			{
				OpenComic();
			})});
			Singleton<UIDownloadContent>.Instance.UpdateInitial(initial: false);
			// Waits until the end of the current frame before choosing the login path.
			yield return new WaitForEndOfFrame();
			// This key is deleted only by OnRegisterDeviceLoginSuccess. If it is still present
			// here, the saved login data is cleared before any login path is chosen.
			if (PlayerPrefs.HasKey("GoogleLoginSetPassword"))
			{
				Singleton<LoginManager>.Instance.ClearLoginData();
			}

			// Guest path. With no player logged on, OnLoginSuccess goes straight to device-login
			// validation. With a player logged on, it skips the server check and continues as if
			// validation had succeeded.
			if(Singleton<GameData>.Instance.GuestMode == 1)
			{
				if (!Singleton<PlayerDataManager>.Instance.IsLogOn)
				{
					Singleton<GameData>.Instance.LastSceneType = SceneType.Menu;
					
					OnLoginSuccess();
				}
				else
				{
					EnabledAction = false;
					OnValidateDeviceSuccess();
				}
				Singleton<UIDownloadContent>.Instance.UpdateInitial(initial: false);
			}
			else
			{
				// Non-guest path. With no saved login, a GuestMode of 0 is flipped to 1 and the
				// parent menu logs out. With a saved login, it either runs OnLoginSuccess or, if
				// already logged on, sends a device validation whose answer arrives at
				// OnValidateDeviceSuccess or OnValidateDeviceFailed.
				if (!Singleton<LoginManager>.Instance.HasLogin)
				{
					Singleton<UIDownloadContent>.Instance.UpdateInitial(initial: true);
				
					Singleton<GameData>.Instance.LastSceneType = SceneType.Menu;

					if (Singleton<GameData>.Instance.GuestMode == 0)
					{
						Singleton<GameData>.Instance.GuestMode = 1;
						_parentMenuManager.Logout(false);
					}
				
				}
				else
				{
					if (!Singleton<PlayerDataManager>.Instance.IsLogOn)
					{
						Singleton<GameData>.Instance.LastSceneType = SceneType.Menu;
					
						OnLoginSuccess();
					}
					else
					{
						EnabledAction = false;
						Singleton<PlayerDataManager>.Instance.SendValidateDevice();
					}
				}
				Singleton<UIDownloadContent>.Instance.UpdateInitial(initial: false);
			}
		}

		/// <summary>
		/// Switches the VIP and free views and the hill sprite to match the parent's IsVip. With no
		/// PlayerDataManager instance, it falls back to the free look.
		/// </summary>
		private void InitVipView()
		{
			if(PlayerDataManager.Instance == null){
				_vip.SetActive(false);
				_nonVip.SetActive(true);
				_bukitRenderer.sprite = _freeBukit;
				return;
			}

			if (Singleton<PlayerDataManager>.Instance.Parent.IsVip)
			{
				_vip.SetActive(true);
				_nonVip.SetActive(false);
				_bukitRenderer.sprite = _vipBukit;
			}
			else
			{
				_vip.SetActive(false);
				_nonVip.SetActive(true);
				_bukitRenderer.sprite = _freeBukit;
			}
		}

		/// <summary>
		/// While logged on, it also turns on the parent message display and starts message syncing
		/// on every call.
		/// </summary>
		private void InitPlayerInformationView()
		{
			if (Singleton<PlayerDataManager>.Instance.IsLogOn)
			{
				_idHolder.SetActive(true);
				_idHolder.GetComponentInChildren<Text>().text = string.Format("Hai, {0}", Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.Name);
				_energiKebaikan.Score = Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.EnergiKebaikan;
				_energiKebaikan.UpdateView();
				Singleton<ParentMessageDisplayer>.Instance.SetEnable(true);
				Singleton<ParentMessageManager>.Instance.StartSync();
			}
			else
			{
				_idHolder.SetActive(false);
			}
		}

		/// <summary>
		/// Refreshes one arc's item in the episode selection. A null arc returns early. The arc's
		/// Id must already be in _UIArcs.
		/// </summary>
		private void UpdateSelectEpisodeView(ArcData arc)
		{
			if (arc == null) return;
			UIArcItem UIArc = _UIArcs[arc.Id];
			if (UIArc == null) return;

			UIArc.UpdateView(arc);
		}

		/// <summary>
		/// Online episodes first download their room bundles, background and music. Offline
		/// episodes skip the download. Both then go through MarkArc before the episode is entered.
		/// </summary>
		private void OnLoadRoomSuccess(EpisodeData episode, RoomData[] rooms)
		{
			if (episode.Online)
			{
				Singleton<AssetBundleManager>.Instance.LoadEpisode(episode, rooms, loadBg: true, loadBgm: true);
				Singleton<AssetBundleManager>.Instance.StartDownload(delegate
				{
					MarkArc(episode, delegate
					{
						StartCoroutine(OnLoadEpisodeInSelectEpisodeMenuSuccess(episode));
					}, OnLoadAssetBundleFail);
				}, OnLoadAssetBundleFail, OnProgressUpdate, true);
			}
			else
			{
				MarkArc(episode, delegate
				{
					StartCoroutine(OnLoadEpisodeInSelectEpisodeMenuSuccess(episode));
				}, OnLoadAssetBundleFail);
			}
		}

		/// <summary>
		/// Only the first episode of an arc (index 0) sends MarkArcAsPlayedRequest. For any later
		/// episode, OnSuccess runs at once with no request.
		/// </summary>
		private void MarkArc(EpisodeData episode, UnityEngine.Events.UnityAction OnSuccess, UnityEngine.Events.UnityAction OnFailed)
		{
			ArcData arc = Singleton<ContentDataManager>.Instance.GetArcOf(episode);
			int indexEpisode = Singleton<ContentDataManager>.Instance.GetEpisodeIndexOf(arc, episode);

			if (indexEpisode == 0)
			{
				bool isCompleted = false;

				MarkArcAsPlayedRequest request = new MarkArcAsPlayedRequest();
				request.OnCompleted = delegate (MarkArcAsPlayedResult result)
				{
					// A logged-in player (GuestMode 0) fails on any server error. A guest treats
					// error codes 5 and 2002 as success: it sets the next-arc date to now and
					// marks the offline guest arc progress played. Any other code fails.
					if (result.ErrorCode != 0)
					{
						if(Singleton<GameData>.Instance.GuestMode==0){
							if (OnFailed != null) OnFailed();
						} else {
							if(result.ErrorCode == 5 || result.ErrorCode == 2002){
								Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.UpdateNextArcDate(DateTime.Now);

								PlayerProgress.ArcProgress IslamicArchitectureArcProgress = OfflineGuestData.Instance.guestArcProgress;
								if (IslamicArchitectureArcProgress != null)
								{
									IslamicArchitectureArcProgress.MarkPlayed();
								}

								if (OnSuccess != null) OnSuccess();
							} else {
								if (OnFailed != null) OnFailed();
							}
						}
					}
					else
					{
						// On success, the next-arc date comes from the server and the arc's
						// progress for the playing child is marked played.
						Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.UpdateNextArcDate(result.NextArcDate);

						PlayerProgress.ArcProgress IslamicArchitectureArcProgress = Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.GetArcProgress(arc.MongoId);
						if (IslamicArchitectureArcProgress != null)
						{
							IslamicArchitectureArcProgress.MarkPlayed();
						}

						if (OnSuccess != null) OnSuccess();
					}
					isCompleted = true;
				};
				request.sendRequest(Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.Id, arc.MongoId);
			}
			else
			{
				if (OnSuccess != null) OnSuccess();
			}
		}

		/// <summary>
		/// Continues a saved episode. Its retry reruns this method with the same episode and scene
		/// name. Once rooms load, online episodes download their bundles before the saved scene is
		/// loaded.
		/// </summary>
		private void DoLoadLastEpisode(EpisodeData episode, string lastEpisodeSceneLoaded)
		{
			Singleton<UIDownloadContent>.Instance.Open("Menyiapkan Konten", true, true);
			Singleton<UIGeneral>.Instance.Connection.OnRetry = delegate
			{
				DownloadCoroutine = null;
				Singleton<UIDownloadContent>.Instance.Close();
				if (_UILogin != null)
				{
					_UILogin.Close();
				}
				DoLoadLastEpisode(episode, lastEpisodeSceneLoaded);
			};
			Singleton<ContentDataManager>.Instance.LoadRoom(episode, delegate (RoomData[] rooms)
			{
				if (episode.Online)
				{
					Singleton<AssetBundleManager>.Instance.LoadEpisode(episode, rooms, loadBg: true, loadBgm: true);
					Singleton<AssetBundleManager>.Instance.StartDownload(delegate
					{
						OnLoadLastEpisodeSuccess(lastEpisodeSceneLoaded);
					}, OnLoadAssetBundleFail, OnProgressUpdate, true);
				}
				else
				{
					OnLoadLastEpisodeSuccess(lastEpisodeSceneLoaded);
				}
			}, OnLoadAssetBundleFail);
		}

		/// <summary>
		/// Runs InitView to completion and then starts the menu music, so the music starts only
		/// after the login path has been chosen.
		/// </summary>
		IEnumerator OnLoadPlayerDataSuccess()
		{
			Singleton<UIDownloadContent>.Instance.UpdateInitial(initial: false);
			yield return StartCoroutine(InitView());
			Singleton<AudioManager>.Instance.PlayBGM("Aku Anak Sholeh - no intro");
		}

		/// <summary>
		/// Removes itself and the other AR character handlers from ContentDataManager.
		/// Delegate.Remove matches on target and method, so the new delegate instances here still
		/// match the ones that were added.
		/// </summary>
		private void OnLoadCharacterARCompleted()
		{
			ContentDataManager contentDataManager = Singleton<ContentDataManager>.Instance;
			contentDataManager.OnLoadCharactersCompleted = (UnityEngine.Events.UnityAction)Delegate.Remove(contentDataManager.OnLoadCharactersCompleted, new UnityEngine.Events.UnityAction(OnLoadCharacterARCompleted));
			contentDataManager = Singleton<ContentDataManager>.Instance;
			contentDataManager.OnLoadCharactersFailed = (UnityEngine.Events.UnityAction)Delegate.Remove(contentDataManager.OnLoadCharactersFailed, new UnityEngine.Events.UnityAction(OnLoadAssetBundleFail));
			contentDataManager = Singleton<ContentDataManager>.Instance;
			contentDataManager.OnLoadCharactersProgressUpdated = (UnityEngine.Events.UnityAction<float>)Delegate.Remove(contentDataManager.OnLoadCharactersProgressUpdated, new UnityEngine.Events.UnityAction<float>(OnLoadARUpdate));
			// If no cancel happened meanwhile, it downloads the AR bundles for every loaded
			// character and then switches scenes in OnLoadARSuccess.
			if(!_ignoreResultRequest)
			{
				Singleton<AssetBundleManager>.Instance.LoadAR(Singleton<ContentDataManager>.Instance.Characters.ToArray());
				Singleton<AssetBundleManager>.Instance.StartDownload(delegate
				{
					StartCoroutine(OnLoadARSuccess());
				}, OnLoadAssetBundleFail, OnLoadARUpdate, true);
			}
		}

		/// <summary>
		/// Counts one task each time a bundle reports full progress, and shows half of the current
		/// bundle's progress on top. For example, the first bundle at 0.6 with nothing finished
		/// shows (0 + 0.3) × 100 = 30.
		/// </summary>
		private void OnLoadARUpdate(float progress)
		{
			if (progress >= 1f)
			{
				this._totalCompleteTask += 1f;
			}
			Singleton<UIDownloadContent>.Instance.UpdateProgress((int)((_totalCompleteTask + (progress / 2f)) * 100), 100);
		}

		/// <summary>
		/// Entered after an episode's bundles are ready and MarkArc succeeds. It feeds both state
		/// machines, disables input, and clears the back stack through ChangeScreen(Episode, None).
		/// It runs the world transition, waits 5 seconds, then fills TempProgress and loads the
		/// episode's first scene.
		/// </summary>
		IEnumerator OnLoadEpisodeInSelectEpisodeMenuSuccess(EpisodeData episode)
		{
			Singleton<PlayEpisodeAfterGiveUpFSM>.Instance.Input(PlayEpisodeAfterGiveUpFSM.InputKey.PlayEpisode);
			// This one episode id sends the AliMuza input to the state machine. Every other
			// episode sends Initial.
			if(episode.Id=="Perkenalan_Malik dan Gota"){
				Singleton<FiniteStateMachine>.Instance.Input(FiniteStateMachine.InputKey.AliMuza);
			} else {
				Singleton<FiniteStateMachine>.Instance.Input(FiniteStateMachine.InputKey.Initial);
			}

			EnabledAction = false;

			DownloadCoroutine = null;
			Singleton<UIDownloadContent>.Instance.Close();
			ChangeScreen(Menu.Episode, Menu.None);

			_episodeWorldManager.DuniaMimpi();
			yield return new WaitForSeconds(5f);
			GameManager.ResetTemporaryProgressInEpisode(episode);

			Singleton<GameData>.Instance.CurrentSceneType = SceneType.Loading;
			Singleton<GameData>.Instance.NextSceneLoaded = SceneManager.GetActiveScene().name;

			Singleton<GameData>.Instance.TempProgress.EpisodeData = episode;
			Singleton<GameData>.Instance.TempProgress.LastPlayedEpisode = Singleton<GameData>.Instance.TempProgress.EpisodeData;
			Singleton<GameData>.Instance.TempProgress.ArcData = Singleton<ContentDataManager>.Instance.GetArcOf(Singleton<GameData>.Instance.TempProgress.EpisodeData);
			Singleton<GameData>.Instance.TempProgress.SeasonData = Singleton<ContentDataManager>.Instance.GetSeasonOfArc(Singleton<GameData>.Instance.TempProgress.ArcData.MongoId);

			// A logged-in player's arc and episode progress come from the playing child. A guest's
			// come from OfflineGuestData.
			if(Singleton<GameData>.Instance.GuestMode==0){
				Singleton<GameData>.Instance.TempProgress.ArcProgress = Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.GetArcProgress(Singleton<GameData>.Instance.TempProgress.ArcData.MongoId);
				Singleton<GameData>.Instance.TempProgress.EpisodeProgress = Singleton<GameData>.Instance.TempProgress.ArcProgress.GetEpisodeProgress(Singleton<GameData>.Instance.TempProgress.EpisodeData.EpisodeId);
			} else {
				Singleton<GameData>.Instance.TempProgress.ArcProgress = OfflineGuestData.Instance.guestArcProgress;
				Singleton<GameData>.Instance.TempProgress.EpisodeProgress = OfflineGuestData.Instance.GetEpisodeById(Singleton<GameData>.Instance.TempProgress.EpisodeData.EpisodeId);
			}

			// The season bundles and world are unloaded before the scene load starts, once
			// TempProgress no longer needs them.
			_episodeWorldManager.UnloadAssetBundleSeason();
			_episodeWorldManager.UnLoadWorld();
			Singleton<UIGeneral>.Instance.Loading.LoadScene(episode.SceneNames[0]);
		}

		/// <summary>
		/// Starts the tutorial run of arc 0, episode 0 from the title screen. It waits one frame
		/// after disabling input, records the first play, fills TempProgress from index 0 and sets
		/// Tutorial.
		/// </summary>
		private IEnumerator OnLoadFirstEpisode()
		{
			if(!_ignoreResultRequest)
			{
				EnabledAction = false;
				yield return null;

				DownloadCoroutine = null;
				Singleton<UIDownloadContent>.Instance.Close();

				EpisodeData episode = Singleton<ContentDataManager>.Instance.GetEpisode(0, 0);

				MarkHasFirstTimePlay();
				GameManager.ResetTemporaryProgressInEpisode(episode);

				Singleton<GameData>.Instance.CurrentSceneType = SceneType.Loading;
				Singleton<GameData>.Instance.NextSceneLoaded = SceneManager.GetActiveScene().name;

				Singleton<GameData>.Instance.TempProgress.ArcProgress = Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.GetArcProgress(0);
				Singleton<GameData>.Instance.TempProgress.EpisodeProgress = Singleton<GameData>.Instance.TempProgress.ArcProgress.GetEpisodeProgress(0);
				Singleton<GameData>.Instance.TempProgress.EpisodeData = episode;
				Singleton<GameData>.Instance.TempProgress.LastPlayedEpisode = Singleton<GameData>.Instance.TempProgress.EpisodeData;
				Singleton<GameData>.Instance.TempProgress.ArcData = Singleton<ContentDataManager>.Instance.GetArcOf(Singleton<GameData>.Instance.TempProgress.EpisodeData);
				Singleton<GameData>.Instance.TempProgress.SeasonData = Singleton<ContentDataManager>.Instance.GetSeasonOfArc(Singleton<GameData>.Instance.TempProgress.ArcData.MongoId);
				Singleton<GameData>.Instance.Tutorial = true;
				Singleton<UIGeneral>.Instance.Loading.LoadScene(episode.SceneNames[0]);
			}
		}

		/// <summary>
		/// Plays the comic-selected transition and waits one frame before storing the comic and
		/// loading its scene. Awake unloads the comic's bundle when the menu loads again.
		/// </summary>
		private IEnumerator OnLoadComicSuccess(ComicData comic)
		{
			ChangeScreen(Menu.Comic, Menu.None);

			yield return null;

			Singleton<GameData>.Instance.CurrentComic = comic;
			Singleton<GameData>.Instance.NextSceneLoaded = SceneManager.GetActiveScene().name;
			Singleton<UIGeneral>.Instance.Loading.LoadScene(comic.SceneName);
		}

		/// <summary>
		/// Enters an episode without the world transition or the wait. It sets only the episode and
		/// arc in TempProgress, not the season or progress entries.
		/// </summary>
		private void OnLoadEpisodeInAchievementSuccess(EpisodeData episode)
		{
			Singleton<PlayEpisodeAfterGiveUpFSM>.Instance.Input(PlayEpisodeAfterGiveUpFSM.InputKey.PlayEpisode);
			if(episode.Id=="Perkenalan_Malik dan Gota"){
				Singleton<FiniteStateMachine>.Instance.Input(FiniteStateMachine.InputKey.AliMuza);
			} else {
				Singleton<FiniteStateMachine>.Instance.Input(FiniteStateMachine.InputKey.Initial);
			}

			EnabledAction = false;

			DownloadCoroutine = null;
			Singleton<UIDownloadContent>.Instance.Close();
			GameManager.ResetTemporaryProgressInEpisode(episode);

			Singleton<GameData>.Instance.NextSceneLoaded = SceneManager.GetActiveScene().name;

			Singleton<GameData>.Instance.TempProgress.EpisodeData = episode;
			Singleton<GameData>.Instance.TempProgress.LastPlayedEpisode = Singleton<GameData>.Instance.TempProgress.EpisodeData;
			Singleton<GameData>.Instance.TempProgress.ArcData = Singleton<ContentDataManager>.Instance.GetArcOf(Singleton<GameData>.Instance.TempProgress.EpisodeData);
			Singleton<UIGeneral>.Instance.Loading.LoadScene(episode.SceneNames[0]);
		}

		/// <summary>
		/// Runs after the AR character bundles download. It disables input, closes the download
		/// popup and loads the "AR" scene.
		/// </summary>
		private IEnumerator OnLoadARSuccess()
		{
			EnabledAction = false;

			Singleton<AnalyticsManager>.Instance.CurrentPage("AR");

			DownloadCoroutine = null;
			Singleton<UIDownloadContent>.Instance.Close();
			
			Singleton<UIGeneral>.Instance.Loading.LoadScene("AR");
			yield return null;
		}

		/// <summary>
		/// Unlike OnLoadARSuccess, this also records the current scene name in NextSceneLoaded
		/// before loading "ColoringAR".
		/// </summary>
		private IEnumerator OnLoadColoringARSuccess()
		{
			EnabledAction = false;
			
			Singleton<AnalyticsManager>.Instance.CurrentPage("ColoringAR");
			
			DownloadCoroutine = null;
			Singleton<UIDownloadContent>.Instance.Close();

			Singleton<GameData>.Instance.NextSceneLoaded = SceneManager.GetActiveScene().name;
			
			Singleton<UIGeneral>.Instance.Loading.LoadScene("ColoringAR");
			yield return null;
		}

		/// <summary>
		/// Skipped after a cancel. Otherwise it restores TrialVersion from PlayerPrefs (1 means
		/// true) and loads the saved episode scene.
		/// </summary>
		private void OnLoadLastEpisodeSuccess(string lastEpisodeSceneName)
		{
			if(!_ignoreResultRequest)
			{
				EnabledAction = false;
				Singleton<GameData>.Instance.TrialVersion = PlayerPrefs.GetInt("TrialVersion", 0) == 1 ? true : false;
				Singleton<GameData>.Instance.NextSceneLoaded = SceneManager.GetActiveScene().name;
				Singleton<UIGeneral>.Instance.Loading.LoadScene(lastEpisodeSceneName);
			}
		}

		/// <summary>
		/// Failure handler shared by almost every load in this class. It stops any content load
		/// still running, closes the progress popup and opens the connection popup. That popup's
		/// Retry runs whichever OnRetry was assigned most recently.
		/// </summary>
		private void OnLoadAssetBundleFail()
		{
			DownloadCoroutine = null;

			if (Singleton<ContentDataManager>.Instance.IsLoadingContent)
			{
				Singleton<ContentDataManager>.Instance.StopLoadContent();
			}

			Singleton<UIDownloadContent>.Instance.Close();
			Singleton<UIGeneral>.Instance.Connection.Open(true);
		}

		/// <summary>
		/// For example, GoToEpisodeMenu from Main sets _totalTask to 5. With 3 tasks done and a 0.4
		/// update, Clamp01(3.4 / 5) = 0.68, so the popup shows 68 of 100. Clamp01 caps any
		/// overshoot at 100.
		/// </summary>
		private void OnProgressUpdate(float progress)
		{
			progress = Mathf.Clamp01((_totalCompleteTask + progress) / _totalTask);

			int current = (int)(progress * 100f);

			Singleton<UIDownloadContent>.Instance.UpdateProgress(current, 100);
		}

		/// <summary>
		/// Called when the download popup closes. Setting _ignoreResultRequest first makes
		/// callbacks that still arrive drop their results.
		/// </summary>
		private void CancelRequest()
		{
			_ignoreResultRequest = true;

			if(DownloadCoroutine != null)
			{
				// StopAllCoroutines stops every coroutine on this component, not just the
				// download. It runs only while DownloadCoroutine is set.
				StopAllCoroutines();
				DownloadCoroutine = null;
			}

			if (Singleton<AssetBundleManager>.Instance.IsDownloading)
			{
				Singleton<AssetBundleManager>.Instance.StopDownload();
			}

			if (Singleton<ContentDataManager>.Instance.IsLoadingContent)
			{
				Singleton<ContentDataManager>.Instance.StopLoadContent();
			}
		}

		private void LoadArcsStart()
		{

			// The retry reruns the whole arc load and closes any open login panel.
			Singleton<UIGeneral>.Instance.Connection.OnRetry = delegate
			{
				LoadArcsStart();
				if (_UILogin != null)
				{
					_UILogin.Close();
				}
			};
			
			// Each handler is removed before it is added, so a retry after a failed load leaves one
			// of each.
			ContentDataManager contentDataManager = Singleton<ContentDataManager>.Instance;
			contentDataManager.OnLoadArcsCompleted = (UnityEngine.Events.UnityAction)Delegate.Combine(Delegate.Remove(contentDataManager.OnLoadArcsCompleted, new UnityEngine.Events.UnityAction(OnLoadArcsStartCompleted)), new UnityEngine.Events.UnityAction(OnLoadArcsStartCompleted));
			contentDataManager = Singleton<ContentDataManager>.Instance;
			contentDataManager.OnLoadArcsFailed = (UnityEngine.Events.UnityAction)Delegate.Combine(Delegate.Remove(contentDataManager.OnLoadArcsFailed, new UnityEngine.Events.UnityAction(OnLoadAssetBundleFail)), new UnityEngine.Events.UnityAction(OnLoadAssetBundleFail));
			Singleton<ContentDataManager>.Instance.LoadArcs();
		}

		/// <summary>
		/// Removes its own handlers, so a later LoadArcs call does not run InitView again, and then
		/// starts the player-data coroutine.
		/// </summary>
		private void OnLoadArcsStartCompleted()
		{
			Singleton<UIDownloadContent>.Instance.UpdateInitial(initial: false);
			ContentDataManager contentDataManager = Singleton<ContentDataManager>.Instance;
			contentDataManager.OnLoadArcsCompleted = (UnityEngine.Events.UnityAction)Delegate.Remove(contentDataManager.OnLoadArcsCompleted, new UnityEngine.Events.UnityAction(OnLoadArcsStartCompleted));
			contentDataManager = Singleton<ContentDataManager>.Instance;
			contentDataManager.OnLoadArcsFailed = (UnityEngine.Events.UnityAction)Delegate.Remove(contentDataManager.OnLoadArcsFailed, new UnityEngine.Events.UnityAction(OnLoadAssetBundleFail));
			StartCoroutine(OnLoadPlayerDataSuccess());
		}

		/// <summary>
		/// Public entry for playing a chosen episode. The select sound plays even when input is
		/// disabled, because the check comes after it. With _totalTask at 1, the bar tracks this
		/// single download.
		/// </summary>
		public void LoadEpisode(EpisodeData episode)
		{
			Singleton<AudioManager>.Instance.PlaySFX("select");

			if (!EnabledAction) return;

			_totalCompleteTask = 0;
			_totalTask = 1;

			Singleton<UIDownloadContent>.Instance.Open("Menyiapkan Konten", true, true);
			Singleton<UIGeneral>.Instance.Connection.OnRetry = delegate
			{
				Singleton<UIDownloadContent>.Instance.Close();
				if (_UILogin != null)
				{
					_UILogin.Close();
				}
				LoadEpisode(episode);
			};
			Singleton<ContentDataManager>.Instance.LoadRoom(episode, delegate (RoomData[] rooms)
			{
				OnLoadRoomSuccess(episode, rooms);
			}, OnLoadAssetBundleFail);
		}

		/// <summary>
		/// Same shape as LoadEpisode, but for arc 0, episode 0. It finishes in OnLoadFirstEpisode,
		/// which marks the first play and starts the tutorial.
		/// </summary>
		private void LoadFirstEpisode()
		{
			Singleton<AudioManager>.Instance.PlaySFX("select");

			if (!EnabledAction) return;

			_totalCompleteTask = 0;
			_totalTask = 1;

			Singleton<UIDownloadContent>.Instance.Open("Menyiapkan Konten", true, true);
			Singleton<UIGeneral>.Instance.Connection.OnRetry = delegate
			{
				DownloadCoroutine = null;
				Singleton<UIDownloadContent>.Instance.Close();
				if (_UILogin != null)
				{
					_UILogin.Close();
				}
				LoadFirstEpisode();
			};
			EpisodeData episode = Singleton<ContentDataManager>.Instance.GetEpisode(0, 0);
			Singleton<ContentDataManager>.Instance.LoadRoom(episode, delegate (RoomData[] rooms)
			{
				if (episode.Online)
				{
					Singleton<AssetBundleManager>.Instance.LoadEpisode(episode, rooms, loadBg: true, loadBgm: true);
					Singleton<AssetBundleManager>.Instance.StartDownload(delegate
					{
						MarkArc(episode, delegate
						{
							StartCoroutine(OnLoadFirstEpisode());
						}, OnLoadAssetBundleFail);
					}, OnLoadAssetBundleFail, OnProgressUpdate, true);
				}
				else
				{
					MarkArc(episode, delegate
					{
						StartCoroutine(OnLoadFirstEpisode());
					}, OnLoadAssetBundleFail);
				}
			}, OnLoadAssetBundleFail);
		}

		/// <summary>
		/// Reached only after the camera-permission checks, which disable input first. It resets
		/// the task counter and the cancel flag, then downloads the bundles of every loaded
		/// character.
		/// </summary>
		private void LoadAR()
		{
			Singleton<UIDownloadContent>.Instance.Open("Menyiapkan Konten", true, true);
			Singleton<UIGeneral>.Instance.Connection.OnRetry = delegate
			{
				Singleton<UIDownloadContent>.Instance.Close();
				if (_UILogin != null)
				{
					_UILogin.Close();
				}
				LoadAR();
			};
			_totalCompleteTask = 0;
			_ignoreResultRequest = false;
			Singleton<AssetBundleManager>.Instance.LoadAR(Singleton<ContentDataManager>.Instance.Characters.ToArray());
			Singleton<AssetBundleManager>.Instance.StartDownload(delegate
			{
				StartCoroutine(OnLoadARSuccess());
			}, OnLoadAssetBundleFail, OnLoadARUpdate, true);
		}

		/// <summary>
		/// Same flow as LoadAR, but for the coloring AR bundles, finishing in
		/// OnLoadColoringARSuccess.
		/// </summary>
		private void LoadColoringAR()
		{
			Singleton<UIDownloadContent>.Instance.Open("Menyiapkan Konten", true, true);
			Singleton<UIGeneral>.Instance.Connection.OnRetry = delegate
			{
				Singleton<UIDownloadContent>.Instance.Close();
				if (_UILogin != null)
				{
					_UILogin.Close();
				}
				LoadColoringAR();
			};
			_totalCompleteTask = 0;
			_ignoreResultRequest = false;
			Singleton<AssetBundleManager>.Instance.LoadColoringAR();
			Singleton<AssetBundleManager>.Instance.StartDownload(delegate
			{
				StartCoroutine(OnLoadColoringARSuccess());
			}, OnLoadAssetBundleFail, OnLoadARUpdate, true);
		}

		public void ShowCantPlayEpisodePopup()
		{
			ShowPopupInfo("Kamu hanya bisa bermain 1 episode baru dalam 1 hari. Tunggu besok lagi ya sahabat.");
		}

		/// <summary>
		/// Shows how many days remain before the next theme, with the count put into the text.
		/// </summary>
		public void ShowDaysRemainingPopup(int day)
		{
			ShowPopupInfo(string.Format("Tunggu {0} hari lagi untuk main tema berikutnya ya sahabat.", day));
		}

		/// <summary>
		/// Asks before sending an arc unlock request. The popup stays in _UIConfirm, so
		/// OnSendUnlockArcRequestCompleted can close it when the request succeeds.
		/// </summary>
		public void ShowRequestAccessPopup(string arcId)
		{
			_UIConfirm = UIUtility.ShowUIConfirmPopup(_UILoginHolder,
			"Kamu ingin maju ke tema petualangan berikutnya?",
			delegate 
			{
				CreateYesUnlockArcRequestButtonAction(arcId)();
				
			}, null);
		}

		/// <summary>
		/// The returned action captures arcId, so each popup sends the id it was built with.
		/// </summary>
		private UnityEngine.Events.UnityAction CreateYesUnlockArcRequestButtonAction(string arcId)
		{
			return new UnityEngine.Events.UnityAction(delegate
			{
				SendUnlockArcRequest(arcId);
			});
		}

		/// <summary>
		/// The first chain reports an analytics page for the destination. The second picks an
		/// Animator trigger and a back-stack change for the (from, to) pair. Pairs not listed only
		/// report analytics.
		/// </summary>
		public void ChangeScreen(Menu from, Menu to)
		{
			if (to == Menu.Title)
			{
				Singleton<AnalyticsManager>.Instance.CurrentPage("TitleScreen");
			}
			else if (to == Menu.Main)
			{
				Singleton<AnalyticsManager>.Instance.CurrentPage("MainMenu");
				
			}
			else if (to == Menu.Episode)
			{
				Singleton<AnalyticsManager>.Instance.CurrentPage("Story");

			}
			else if (to == Menu.Comic)
			{
				Singleton<AnalyticsManager>.Instance.CurrentPage("Comic");
				
			}
			else if (to == Menu.MiniGame)
			{
				Singleton<AnalyticsManager>.Instance.CurrentPage("MiniGames");
				
			}
			
			// Moving forward pushes the back action that reverses the move, and moving back pops
			// it. Moving into content (to None) clears the whole stack. Main to Comic, Comic to
			// Main, None to Title and Title to None leave the stack alone.
			if (from == Menu.None && to == Menu.Title)
			{
				_menuTransitionAnim.SetTrigger(_titleAnimKey);
			}
			else if (from == Menu.Title && to == Menu.Main)
			{
				Singleton<HardButtonManager>.Instance.PushAction(CloseMainMenuAction);
				_menuTransitionAnim.SetTrigger(_titleToMainMenuAnimKey);
			}
			else if (from == Menu.Main && to == Menu.Episode)
			{
				Singleton<HardButtonManager>.Instance.PushAction(CloseSelectEpisodeMenuAction);
				_menuTransitionAnim.SetTrigger(_mainMenuToEpisodeAnimKey);
			}
			else if (from == Menu.Episode && to == Menu.Main)
			{
				Singleton<HardButtonManager>.Instance.PopLastAction();
				_menuTransitionAnim.SetTrigger(_episodeToMainMenuEpisodeAnimKey);
			}
			else if (from == Menu.Main && to == Menu.MiniGame)
			{
				Singleton<HardButtonManager>.Instance.PushAction(CloseSelectMiniGameMenuAction);
				_menuTransitionAnim.SetTrigger(_mainMenuToMiniGamesAnimKey);
			}
			else if (from == Menu.MiniGame && to == Menu.Main)
			{
				Singleton<HardButtonManager>.Instance.PopLastAction();
				_menuTransitionAnim.SetTrigger(_miniGamesToMainMenuAnimKey);
			}
			else if (from == Menu.Main && to == Menu.Comic)
			{
				_menuTransitionAnim.SetTrigger(_mainMenuToComicsAnimKey);
			}
			else if (from == Menu.Comic && to == Menu.Main)
			{
				_menuTransitionAnim.SetTrigger(_comicsToMainMenuAnimKey);
			}
			else if (from == Menu.None && to == Menu.Main)
			{
				Singleton<HardButtonManager>.Instance.PushAction(CloseMainMenuAction);
				_menuTransitionAnim.SetTrigger(_toMainMenuDirectlyAnimKey);
			}
			else if (from == Menu.None && to == Menu.Episode)
			{
				Singleton<HardButtonManager>.Instance.PushAction(CloseMainMenuAction);
				Singleton<HardButtonManager>.Instance.PushAction(CloseSelectEpisodeMenuAction);
				_menuTransitionAnim.SetTrigger(_toSelectEpisodeDirectlyAnimKey);
			}
			else if (from == Menu.Episode && to == Menu.None)
			{
				Singleton<HardButtonManager>.Instance.Clear();
				Singleton<AnalyticsManager>.Instance.CurrentPage("PlayEpisode");
				_menuTransitionAnim.SetTrigger(_episodeSelectedAnimKey);
			}
			else if (from == Menu.None && to == Menu.MiniGame)
			{
				Singleton<HardButtonManager>.Instance.PushAction(CloseMainMenuAction);
				Singleton<HardButtonManager>.Instance.PushAction(CloseSelectMiniGameMenuAction);
				_menuTransitionAnim.SetTrigger(_toSelectMiniGameDirectlyAnimKey);
			}
			else if (from == Menu.Main && to == Menu.Title)
			{
				Singleton<HardButtonManager>.Instance.PopLastAction();
				_menuTransitionAnim.SetTrigger(_titleAnimKey);
			}
			else if (from == Menu.MiniGame && to == Menu.None)
			{
				Singleton<HardButtonManager>.Instance.Clear();
				Singleton<AnalyticsManager>.Instance.CurrentPage("PlayMiniGame");
				_menuTransitionAnim.SetTrigger(_miniGamesSelected);
			}
			else if (from == Menu.Comic && to == Menu.None)
			{
				Singleton<HardButtonManager>.Instance.Clear();
				Singleton<AnalyticsManager>.Instance.CurrentPage("PlayComic");
				_menuTransitionAnim.SetTrigger(_comicsSelected);
			}
			else if (from == Menu.Title && to == Menu.None)
			{
				_menuTransitionAnim.SetTrigger(_waitingAnimKey);
			}
		}

		/// <summary>
		/// Plays the optional sound and fires the "Fade Next Season" trigger, a name not among the
		/// trigger constants above.
		/// </summary>
		public void PlaySeasonTransition(AudioDetail sfx = null){
			if(sfx != null){
				Singleton<AudioManager>.Instance.PlaySFX(sfx);
			}
			_menuTransitionAnim.SetTrigger("Fade Next Season");
		}

		/// <summary>
		/// Cancel-button version of the exit swap in PopLastAction: close-exit comes off the top
		/// and open-exit goes back on.
		/// </summary>
		private void CloseExitPopup()
		{
			Singleton<HardButtonManager>.Instance.PopLastAction();
			Singleton<HardButtonManager>.Instance.PushAction(OpenExitPopupAction);
			Singleton<AudioManager>.Instance.PlaySFX("select");
			Singleton<UIGeneral>.Instance.Exit.Close();
		}

		/// <summary>
		/// OnClosed is cleared before Close, so no earlier close handler runs. Goodbye then shows
		/// its panel and quits.
		/// </summary>
		private void ConfirmExitGame()
		{
			EnabledAction = false;
			Singleton<AudioManager>.Instance.PlaySFX("select");
			Singleton<UIGeneral>.Instance.Exit.OnClosed = null;
			Singleton<UIGeneral>.Instance.Exit.Close();
			StartCoroutine(Goodbye());
		}

		/// <summary>
		/// Shows the goodbye panel for 2 seconds before Application.Quit, which has no effect when
		/// running in the editor.
		/// </summary>
		IEnumerator Goodbye(){
			_goodbyePanel.SetActive(true);
			yield return new WaitForSeconds(2);
			
			Application.Quit();
		}

		/// <summary>
		/// Shared by the comic, encyclopedia and collection menus. It closes the loading panel and
		/// hides the main menu behind them.
		/// </summary>
		private void OnComicMenuOpened()
		{
			Singleton<UIGeneral>.Instance.Loading.CloseLoadingPanel();
			HideMainMenu();
		}

		private void OnComicMenuClosed()
		{
			Singleton<AnalyticsManager>.Instance.CurrentPage("MainMenu");
			ShowMainMenu();
		}

		/// <summary>
		/// When the mini-game menu opens, a star reward saved by the last mini-game run is applied
		/// and animated.
		/// </summary>
		private void OnMiniGameOpened()
		{
			_menuTransitionAnim.SetTrigger(_exitMainMenuAnimKey);
			StartCoroutine(CheckMiniGameProgress());
		}

		private void OnMiniGameClosed()
		{
			_menuTransitionAnim.SetTrigger(_enterMainMenuAnimKey);
		}

		/// <summary>
		/// A saved "InProgress" key continues the last episode. Otherwise, queued unlocked seasons
		/// go down the gift path through the episode loader, and with none queued the title moves
		/// straight to the main menu.
		/// </summary>
		private void Play()
		{
			Singleton<AudioManager>.Instance.PlaySFX("select");

			if (PlayerPrefs.HasKey("InProgress"))
			{
				GoToEpisodeMenu(Menu.TitleContinueLastEpisode);
			}
			else
			{
				if(_hasLogin)
				{
					if(Singleton<PlayerDataManager>.Instance.Parent.UnlockedSeasons.Count > 0)
					{
						GoToEpisodeMenu(Menu.GetKado);
					}
					else
					{
						ChangeScreen(Menu.Title, Menu.Main);
					}
				}
			}

		}

		/// <summary>
		/// Pops the action under the achievement panel. ChangeScreen(None, Main) then pushes
		/// CloseMainMenuAction.
		/// </summary>
		private void OnAchievementPanelClosed()
		{
			Singleton<HardButtonManager>.Instance.PopLastAction();
			ChangeScreen(Menu.None, Menu.Main);
		}

		/// <summary>
		/// Loads the shared episode-world bundle, then the arc lock state and quests (or guest
		/// locks), then the season bundles. OnLoadSeasonAssetBundleCompleted then branches on
		/// _fromMenu.
		/// </summary>
		private void GoToEpisodeMenu(Menu from)
		{
			_ignoreResultRequest = false;
			
			_fromMenu = from;

			_totalCompleteTask = 0;
			// From Main, a logged-in player finishes 5 steps: the commons bundle, the lock list,
			// two in the quest handler and the season load, which ends at 5 / 5 = 100%. None and
			// GetKado keep whatever _totalTask was set before.
			if(_fromMenu == Menu.Main)
			{
				_totalTask = 5;
			}
			else if(_fromMenu == Menu.TitleFirstTimePlay || _fromMenu == Menu.TitleContinueLastEpisode)
			{
				_totalTask = 6;
			}

			// The progress popup opens only when no loading panel is already showing, as during a
			// return from another scene.
			if (!Singleton<UIGeneral>.Instance.Loading.IsLoading)
			{
				OnProgressUpdate(0);
				Singleton<UIDownloadContent>.Instance.Open("Menyiapkan Konten", true, true);
			}

			Singleton<UIGeneral>.Instance.Connection.OnRetry = delegate
			{
				Singleton<UIDownloadContent>.Instance.Close();
				if (_UILogin != null)
				{
					_UILogin.Close();
				}
				GoToEpisodeMenu(_fromMenu);
			};
			// Stored in DownloadCoroutine, so CancelRequest can stop it.
			DownloadCoroutine = Singleton<AssetBundleManager>.Instance.LoadAssetBundle(Singleton<AssetBundleManager>.Instance.EpisodeWorldCommons, delegate
			{
				OnLoadEpisodeWorldCommmonsSuccess();
			}, OnLoadAssetBundleFail, OnProgressUpdate, true);
            StartCoroutine(DownloadCoroutine);
		}
		
		/// <summary>
		/// A guest gets locks set locally. A logged-in player asks the server, unless a cancel
		/// happened.
		/// </summary>
		private void OnLoadEpisodeWorldCommmonsSuccess()
		{
			if(Singleton<GameData>.Instance.GuestMode == 1){
				SetArcLockForGuestMode();
			} else {
				if(!_ignoreResultRequest)
				{
					_totalCompleteTask+= 1f;
					OnProgressUpdate(0f);
					_getArcLockStatusList = new GetArcLockStatusListRequest();
					_getArcLockStatusList.OnCompleted += OnGetArcLockStatusListRequestCompleted;
					_getArcLockStatusList.SendRequest(Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.Id);
				}
			}
		}

		/// <summary>
		/// Walks arc indexes 0 to 13 on the playing child. Index 0 is unlocked and every other
		/// index that has progress is locked. It then starts the season bundle load. On this path
		/// the counter grows by 16, so OnProgressUpdate's clamp holds the bar at 100%.
		/// </summary>
		public void SetArcLockForGuestMode()
		{
			for(int i = 0;i<14; ++i) 
			{
				_totalCompleteTask+= 1f;
				OnProgressUpdate(0f);
				PlayerProgress.ArcProgress arcProgress = Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.GetArcDataOnIndex(i);
				if (arcProgress != null)
				{
					if(i==0){
						arcProgress.SetLock(false);
					} else {
						arcProgress.SetLock(true);
					}
					
				}
			}
			_totalCompleteTask+= 1f;
			OnProgressUpdate(0f);
			ContentDataManager contentDataManager = Singleton<ContentDataManager>.Instance;
			// These are added with Delegate.Combine. OnLoadSeasonAssetBundleCompleted and
			// OnLoadSeasonAssetBundleFailed remove all three again.
			contentDataManager.OnLoadSeasonAssetBundleCompleted = (UnityEngine.Events.UnityAction)Delegate.Combine(contentDataManager.OnLoadSeasonAssetBundleCompleted, new UnityEngine.Events.UnityAction(OnLoadSeasonAssetBundleCompleted));
			contentDataManager = Singleton<ContentDataManager>.Instance;
			contentDataManager.OnLoadSeasonAssetBundleFailed = (UnityEngine.Events.UnityAction)Delegate.Combine(contentDataManager.OnLoadSeasonAssetBundleFailed, new UnityEngine.Events.UnityAction(OnLoadSeasonAssetBundleFailed));
			contentDataManager = Singleton<ContentDataManager>.Instance;
			contentDataManager.OnLoadSeasonAssetBundleProgressUpdated = (UnityEngine.Events.UnityAction<float>)Delegate.Combine(contentDataManager.OnLoadSeasonAssetBundleProgressUpdated, new UnityEngine.Events.UnityAction<float>(OnProgressUpdate));
			Singleton<ContentDataManager>.Instance.LoadSeasonAssetBundle();
		}
		
		/// <summary>
		/// Unsubscribes first, so this request instance calls back only once. Each server arc's
		/// lock flag is copied onto the child's progress, and arcs the child has no progress for
		/// are skipped. Any error code goes to the shared failure handler.
		/// </summary>
		private void OnGetArcLockStatusListRequestCompleted(GetArcLockStatusListResult result)
		{
			_getArcLockStatusList.OnCompleted -= OnGetArcLockStatusListRequestCompleted;
			if(!_ignoreResultRequest)
			{
				_totalCompleteTask+= 1f;
				OnProgressUpdate(0f);
				if(result.ErrorCode == 0)
				{
					for(int i = 0;i<result.Arcs.Length; ++i) 
					{
						PlayerProgress.ArcProgress arcProgress = Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.GetArcProgress(result.Arcs[i].Id);
						if (arcProgress != null)
						{
							arcProgress.SetLock(result.Arcs[i].IsLock);
						}
					}
                    _getRealLifeQuestProgressList = new GetRealLifeQuestProgressListRequest();
                    _getRealLifeQuestProgressList.OnCompleted += OnGetRealLifeQuestProgressListCompleted;
                    _getRealLifeQuestProgressList.SendRequest(Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.Id);
				}
				else
				{
					OnLoadAssetBundleFail();
				}
			}
		}

        /// <summary>
        /// Stores the unread-quest markers and the per-episode real-life task status. It then
        /// starts the season bundle load, counting two progress steps here.
        /// </summary>
        private void OnGetRealLifeQuestProgressListCompleted(GetRealLifeQuestProgressListResult result)
        {
            _getRealLifeQuestProgressList.OnCompleted -= OnGetRealLifeQuestProgressListCompleted;
            if (!_ignoreResultRequest)
            {
                _totalCompleteTask += 1f;
                OnProgressUpdate(0f);

                if (result.ErrorCode == 0)
                {
                    PlayerDataManager.Instance.Parent.PlayingChild.UnreadRealLifeQuestStartIndex = result.UnreadRealLifeQuestStartIndex;
                    PlayerDataManager.Instance.Parent.PlayingChild.UnreadRealLifeQuestLength = result.UnreadRealLifeQuestLength;

                    #region Real Life Progress
                    for (int i = 0; i < result.RealLifeProgressList.Length; ++i)
                    {
                        PlayerProgress.ArcProgress arcProgress = PlayerDataManager.Instance.Parent.PlayingChild.GetArcProgress(result.RealLifeProgressList[i].ArcId);
                        // Entries for arcs or episodes the child has no progress for are skipped.
                        if(arcProgress == null) continue;

                        PlayerProgress.EpisodeProgress episodeProgress = arcProgress.GetEpisodeProgress(result.RealLifeProgressList[i].EpisodeId);
                        if (episodeProgress == null) continue;

                        episodeProgress.SetRealLifeProgress(result.RealLifeProgressList[i].Id,result.RealLifeProgressList[i].ArcId, result.RealLifeProgressList[i].EpisodeId,
                            result.RealLifeProgressList[i].Task, result.RealLifeProgressList[i].Status
                        );
                    }
                    #endregion

                    #region Summary
                    for (int i = 0; i < result.UnreadCompletedRealLifeQuestList.Length; ++i)
                    {
                        PlayerDataManager.Instance.Parent.PlayingChild.UnreadCompletedRealLifeQuestList.Enqueue(result.UnreadCompletedRealLifeQuestList[i]);
                    }

                    // The -1 markers and an empty queue mean nothing is unread. Otherwise a
                    // mark-read request is sent, and nothing waits for its reply.
                    if (PlayerDataManager.Instance.Parent.PlayingChild.UnreadRealLifeQuestStartIndex != -1 ||
                        PlayerDataManager.Instance.Parent.PlayingChild.UnreadRealLifeQuestLength != -1 ||
                        PlayerDataManager.Instance.Parent.PlayingChild.UnreadCompletedRealLifeQuestList.Count > 0)
                    {
						SetRealLifeQuestReadRequest request = new SetRealLifeQuestReadRequest();
						request.SendRequest(PlayerDataManager.Instance.Parent.PlayingChild.Id);
                    }
                    #endregion

                    _totalCompleteTask += 1f;
                    OnProgressUpdate(0f);
                    ContentDataManager contentDataManager = Singleton<ContentDataManager>.Instance;
                    contentDataManager.OnLoadSeasonAssetBundleCompleted = (UnityEngine.Events.UnityAction)Delegate.Combine(contentDataManager.OnLoadSeasonAssetBundleCompleted, new UnityEngine.Events.UnityAction(OnLoadSeasonAssetBundleCompleted));
                    contentDataManager = Singleton<ContentDataManager>.Instance;
                    contentDataManager.OnLoadSeasonAssetBundleFailed = (UnityEngine.Events.UnityAction)Delegate.Combine(contentDataManager.OnLoadSeasonAssetBundleFailed, new UnityEngine.Events.UnityAction(OnLoadSeasonAssetBundleFailed));
                    contentDataManager = Singleton<ContentDataManager>.Instance;
                    contentDataManager.OnLoadSeasonAssetBundleProgressUpdated = (UnityEngine.Events.UnityAction<float>)Delegate.Combine(contentDataManager.OnLoadSeasonAssetBundleProgressUpdated, new UnityEngine.Events.UnityAction<float>(OnProgressUpdate));
                    Singleton<ContentDataManager>.Instance.LoadSeasonAssetBundle();
                }
                else
                {
                    OnLoadAssetBundleFail();
                }
            }
        }
		
		/// <summary>
		/// Does no loading. It sets up a retry and then calls OnLoadMiniGamesCompleted at once,
		/// which closes the progress popup opened here within the same call.
		/// </summary>
		private void GoToMiniGameMenu(Menu from)
		{
			_ignoreResultRequest = false;
			
			_fromMenu = from;
			if (!Singleton<UIGeneral>.Instance.Loading.IsLoading)
			{
				Singleton<UIDownloadContent>.Instance.Open("Menyiapkan Konten", true, true);
			}

			Singleton<UIGeneral>.Instance.Connection.OnRetry = delegate
			{
				Singleton<UIDownloadContent>.Instance.Close();
				if (_UILogin != null)
				{
					_UILogin.Close();
				}
				GoToMiniGameMenu(from);
			};
			OnLoadMiniGamesCompleted();
		}

		/// <summary>
		/// Deletes every PlayerPrefs key, saves, and reloads the "MainMenu" scene.
		/// </summary>
		private void ClearData()
		{
			Singleton<AudioManager>.Instance.PlaySFX("select");
			PlayerPrefs.DeleteAll();
			PlayerPrefs.Save();
			SceneManager.LoadScene("MainMenu");
		}
		
		private void OpenSettingPanel()
		{
			Singleton<UIGeneral>.Instance.OpenSettingPanel(Singleton<GameData>.Instance.AutoDialog);
		}

		/// <summary>
		/// Loads the chosen child by index. The result arrives at OnLoadChildSuccess or
		/// OnLoadChildFailed, which re-enable input.
		/// </summary>
		private void SelectChild(int index)
		{
			EnabledAction = false;
			Singleton<UIDownloadContent>.Instance.Open("Menyiapkan Konten", false, false);
			Singleton<PlayerDataManager>.Instance.LoadChild(index);
		}

		/// <summary>
		/// Picks the first screen from LastSceneType and sets it back to Menu at the end. A later
		/// call from inside the menu then takes the default branch.
		/// </summary>
		private void GoToFirstMenu()
		{
			InitVipView();
			if (Singleton<GameData>.Instance.LastSceneType == SceneType.Menu)
			{
				// Inside the menu, a pending purchase or voucher moves the title to the main menu,
				// so the window can open over it.
				if(Singleton<GameData>.Instance.OpenIAPAfterLogin || Singleton<GameData>.Instance.OpenVoucherAfterLogin){
					ChangeScreen(Menu.Title, Menu.Main);
					_menuTransitionAnim.SetTrigger(_titleToMainMenuAnimKey);
				}
			}
			else
			{
				// Coming back from another scene clears a trial flag and saves it.
				if (Singleton<GameData>.Instance.TrialVersion)
				{
					Singleton<GameData>.Instance.TrialVersion = false;
					PlayerPrefs.SetInt("TrialVersion", Singleton<GameData>.Instance.TrialVersion ? 1 : 0);
					PlayerPrefs.Save();
				}
			}
			// Back from an episode, it goes through the episode loader with None, which reloads
			// the world of TempProgress.SeasonData. Back from mini games, AR, coloring or comics,
			// it jumps the slider and opens the matching screen.
			if (Singleton
				<GameData>.Instance.LastSceneType == SceneType.PointAndClick)
			{
				GoToEpisodeMenu(Menu.None);
			}
			else if (Singleton<GameData>.Instance.LastSceneType == SceneType.MiniGame)
			{
				_mainMenuItemSlider.JumpTo(1, 0f);
				ChangeScreen(Menu.None, Menu.Main);
				Singleton<MiniGameMenuManager>.Instance.OpenUIMiniGame();
			}
			else if (Singleton<GameData>.Instance.LastSceneType == SceneType.AR)
			{
				Singleton<UIGeneral>.Instance.Loading.CloseLoadingPanel();
				_mainMenuItemSlider.JumpTo(5, 0f);
				ChangeScreen(Menu.None, Menu.Main);
			}
			else if (Singleton<GameData>.Instance.LastSceneType == SceneType.ColoringAR)
			{
				Singleton<UIGeneral>.Instance.Loading.CloseLoadingPanel();
				_mainMenuItemSlider.JumpTo(6, 0f);
				ChangeScreen(Menu.None, Menu.Main);
			}
			else if (Singleton<GameData>.Instance.LastSceneType == SceneType.Comic)
			{
				_mainMenuItemSlider.JumpTo(3, 0f);
				ChangeScreen(Menu.None, Menu.Main);
				OpenComic();
			}
			else
			{
				// Default, including LastSceneType Menu: close the loading panel and show the
				// title, unless a purchase or voucher is waiting.
				Singleton<UIGeneral>.Instance.Loading.CloseLoadingPanel();
				if(!Singleton<GameData>.Instance.OpenIAPAfterLogin && !Singleton<GameData>.Instance.OpenVoucherAfterLogin){
					ChangeScreen(Menu.None, Menu.Title);
				}
			}
			if (_UILogin != null)
			{
				_UILogin.Close();
			}
			// After an episode the review prompt is not shown here.
			// OnLoadSeasonAssetBundleCompleted shows it once the world has loaded.
			if(Singleton<GameData>.Instance.ShowReviewOnLoad){
				if(Singleton<GameData>.Instance.LastSceneType!=SceneType.PointAndClick){
					Singleton<GameData>.Instance.ShowReviewOnLoad = false;
					ShowAskReview(_UILoginHolder);
				}
			}

			Singleton<GameData>.Instance.LastSceneType = SceneType.Menu;
		}

		public void ShowMainMenu()
		{
			_menuTransitionAnim.SetTrigger(_showMainMenuAnimKey);
		}

		public void HideMainMenu()
		{
			_menuTransitionAnim.SetTrigger(_hideMainMenuAnimKey);
		}

		/// <summary>
		/// Builds a new season popup. Seasons with a SpecialEvent flag are numbered from 101 up and
		/// added to their own group. The rest are numbered by list index. A season counts as locked
		/// unless its first arc has unlocked progress.
		/// </summary>
		public void ShowSelectSeason()
		{
			Singleton<GameData>.Instance.UnlockedPaidSeasonCount = 0;

			_UISelectSeasonPopup = Instantiate(_UISelectSeasonPrefab);
			_UISelectSeasonPopup.Init();

			_UISelectSeasonPopup.transform.SetParent(_UILoginHolder, false);

			// For example, with seasons [A unlocked, Special, B locked, C unlocked], the numbers
			// are 0, 101, 2, 3 and UnlockedPaidSeasonCount ends at 2.
			var paidSeasonCount = 0;
			var unPaidSeasonCount = 101;
			for (int i = 0; i < Singleton<ContentDataManager>.Instance.Seasons.Count; i++)
			{
				bool isLock = true;
				SeasonData seasonData = Singleton<ContentDataManager>.Instance.Seasons[i];

				if (seasonData.Arcs != null && seasonData.Arcs.Length > 0)
				{
					PlayerProgress.ArcProgress arcProgress = Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.GetArcProgress(seasonData.Arcs[0]);
					if (arcProgress != null)
					{
						isLock = arcProgress.IsLock;
					}
				}
				UISeasonItem seasonItem = Instantiate(_UISeasonItemPrefab);
				Sprite iconSeason = Singleton<ContentDataManager>.Instance.GetSeasonIcon(seasonData);
				if(seasonData.SpecialEvent){
					seasonItem.Init(seasonData.Title, 
										unPaidSeasonCount, 
										iconSeason, 
										_seasonTitleBgOn, 
										_seasonNumberBgOn,
										false,
										_seasonItemColorOn, 
										_seasonTitleTextColorOn, 
										GenerateSelectSeasonAction(i,false)
					              );
					unPaidSeasonCount++;
				} else {
					if (isLock)
					{
						// For a guest, one specific season id is drawn as selectable even though
						// locked, with a non-locked action. Every other locked season is greyed
						// out with a locked action.
						if(Singleton<GameData>.Instance.GuestMode == 1){
							if(string.Equals(seasonData.MongoId, "5a37347a6a0d269030ab67a9", StringComparison.Ordinal))
							{
								seasonItem.Init(seasonData.Title, 
										i, 
										iconSeason, 
										_seasonTitleBgOn, 
										_seasonNumberBgOn,
										false,
										_seasonItemColorOn, 
										_seasonTitleTextColorOn, 
										GenerateSelectSeasonAction(i,false)
								);
							} else {
								seasonItem.Init(seasonData.Title, 
										i, 
										iconSeason, 
										_seasonTitleBgOff, 
										_seasonNumberBgOff,
										true,
										_seasonItemColorOff,
										_seasonTitleTextColorOff,
										GenerateSelectSeasonAction(i,isLock)
								);
							}
						} else {
				            seasonItem.Init(seasonData.Title, 
	                                        i, 
	                                        iconSeason, 
	                                        _seasonTitleBgOff, 
	                                        _seasonNumberBgOff,
	                                        true,
	                                        _seasonItemColorOff,
	                                        _seasonTitleTextColorOff,
	                                        GenerateSelectSeasonAction(i,isLock)
    	                );
						}
					}
					else
					{
						seasonItem.Init(seasonData.Title, 
	                                        i, 
	                                        iconSeason, 
	                                        _seasonTitleBgOn, 
	                                        _seasonNumberBgOn,
	                                        false,
	                                        _seasonItemColorOn, 
	                                        _seasonTitleTextColorOn, 
	                                        GenerateSelectSeasonAction(i, false)
						);
						paidSeasonCount++;
						Singleton<GameData>.Instance.UnlockedPaidSeasonCount = paidSeasonCount;
					}
				}

				if(!seasonData.SpecialEvent){
					_UISelectSeasonPopup.AddItem(seasonItem.transform, false);
				} else {
					_UISelectSeasonPopup.AddItem(seasonItem.transform, true);
				}
			}

			_UISelectSeasonPopup.Open();
		}

        /// <summary>
        /// Recounts unlocked non-special seasons into UnlockedPaidSeasonCount without building any
        /// UI. It uses the same first-arc lock rule as ShowSelectSeason.
        /// </summary>
        public void UpdatePaidSeasonAmount()
        {
            Singleton<GameData>.Instance.UnlockedPaidSeasonCount = 0;

            var paidSeasonCount = 0;
            for (int i = 0; i < Singleton<ContentDataManager>.Instance.Seasons.Count; i++)
            {
                bool isLock = true;
                SeasonData seasonData = Singleton<ContentDataManager>.Instance.Seasons[i];

                if (seasonData.Arcs != null && seasonData.Arcs.Length > 0)
                {
                    PlayerProgress.ArcProgress arcProgress = Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.GetArcProgress(seasonData.Arcs[0]);
                    if (arcProgress != null)
                    {
                        isLock = arcProgress.IsLock;
                    }
                }

				if (!isLock && !seasonData.SpecialEvent)
                {
                    paidSeasonCount++;
                    Singleton<GameData>.Instance.UnlockedPaidSeasonCount = paidSeasonCount;
                }
            }
        }

		/// <summary>
		/// The index is captured per call, so each season item keeps its own value.
		/// </summary>
		private UnityEngine.Events.UnityAction GenerateSelectSeasonAction(int index, bool isLock)
		{
			if (isLock)
			{
				// A locked season asks the parental gate first. A logged-in player then gets the
				// purchase panel. A guest gets an info popup that leads to login with
				// OpenIAPAfterLogin set and a back action that closes the login panel.
				return new UnityEngine.Events.UnityAction(() => 
				{
					_parentalGate = ShowParentalGate(Singleton<MainMenuManager>.Instance.LoginHolder);
					_parentalGate.OnCorrectAnswer = delegate
					{
						if(Singleton<GameData>.Instance.GuestMode == 0){
							Singleton<MainMenuManager>.Instance.OpenPurchasePanel();
						} else {
							UIUtility.ShowInfoPopup(_UILoginHolder, "Maaf, kamu belum bisa akses konten ini.\nLogin terlebih dahulu untuk membelinya, ya.", delegate
							{
								ShowLoginPanel();
								Singleton<GameData>.Instance.OpenIAPAfterLogin = true;
								UnityEngine.Events.UnityAction OnLoginCanceled = delegate{
									CloseLoginHardBtn();
								};
								Singleton<HardButtonManager>.Instance.PushAction(OnLoginCanceled);
							});
						}
					};
				});
			}
			else
			{
				return new UnityEngine.Events.UnityAction(() => 
				{
						SelectSeason(index);
					
				});
			}
		}

		/// <summary>
		/// Loads the season's world, closes the season popup, and moves from Main to Episode.
		/// </summary>
		private void SelectSeason(int index)
		{
			SeasonData seasonData = Singleton<ContentDataManager>.Instance.Seasons[index];

			if (seasonData != null)
			{
				_episodeWorldManager.LoadWorld(seasonData);
				_UISelectSeasonPopup.Close();
				ChangeScreen(Menu.Main, Menu.Episode);
			}
		}

		private void OpenComic()
		{
			Singleton<ComicMenuManager>.Instance.OpenUIComic();
		}
		
		/// <summary>
		/// Guests get an info popup that leads to the login panel. Logged-in players open the
		/// encyclopedia.
		/// </summary>
		private void OpenEnsiklopedia()
		{
			if(Singleton<GameData>.Instance.GuestMode==1){
				UIUtility.ShowInfoPopup(_UILoginHolder, "Untuk mengakses menu ini, kamu harus login dulu.", delegate
				{
					Singleton<MainMenuManager>.Instance.ShowLoginPanel();
					Singleton<HardButtonManager>.Instance.PushAction(new UnityEngine.Events.UnityAction(()=>{
						CloseLoginHardBtn();
					}));
				});
			} else {
				Singleton<EnsiklopediaMenuManager>.Instance.OpenUIEnsiklopedia();
			}
		}
		
		/// <summary>
		/// Same guest gate as OpenEnsiklopedia, for the collection menu.
		/// </summary>
		private void OpenKoleksi()
		{
			if(Singleton<GameData>.Instance.GuestMode==1){
				UIUtility.ShowInfoPopup(_UILoginHolder, "Untuk mengakses menu ini, kamu harus login dulu.", delegate
				{
					Singleton<MainMenuManager>.Instance.ShowLoginPanel();
					Singleton<HardButtonManager>.Instance.PushAction(new UnityEngine.Events.UnityAction(()=>{
						CloseLoginHardBtn();
					}));
				});
			} else {
				Singleton<KoleksiMenuManager>.Instance.OpenUIKoleksi();
			}
		}

        /// <summary>
        /// In both branches it clears TempProgress.LastCompletedEpisode, so later calls see no
        /// completed episode.
        /// </summary>
        private void CheckLogin()
        {
            if(!Singleton<PlayerDataManager>.Instance.IsLogOn)
            {
                if(Singleton<GameData>.Instance.TempProgress.LastCompletedEpisode != null)
                {
                    ArcData arcData = Singleton<ContentDataManager>.Instance.GetArcOf(Singleton<GameData>.Instance.TempProgress.LastCompletedEpisode);
                    int indextEpisode = Singleton<ContentDataManager>.Instance.GetEpisodeIndexOf(arcData, Singleton<GameData>.Instance.TempProgress.LastCompletedEpisode);

                    Singleton<GameData>.Instance.TempProgress.LastCompletedEpisode = null;
                }
			}
            else if (Singleton<GameData>.Instance.TempProgress.LastCompletedEpisode != null)
            {
                ArcData arcData = Singleton<ContentDataManager>.Instance.GetArcOf(Singleton<GameData>.Instance.TempProgress.LastCompletedEpisode);
                int indextEpisode = Singleton<ContentDataManager>.Instance.GetEpisodeIndexOf(arcData, Singleton<GameData>.Instance.TempProgress.LastCompletedEpisode);

                Singleton<GameData>.Instance.TempProgress.LastCompletedEpisode = null;
            }
        }

		/// <summary>
		/// First step of the email login: an empty email reports an error, and any other value goes
		/// on to the password step.
		/// </summary>
		private void CheckEmailValid()
        {
            Singleton<AnalyticsManager>.Instance.Click("CheckEmail");
            if (string.IsNullOrEmpty(_UILoginIOS.Email))
            {
                OnLoginFailed("Email tidak boleh kosong");
            }
            else
            {
                EnabledAction = false;
                Singleton<UIDownloadContent>.Instance.Open("Mengirim Data", true, false);
				OpenInputPasswordPanel();
            }
        }

		/// <summary>
		/// Re-enables input, keeps the email and swaps the email popup for the password popup. That
		/// popup's continue button runs Login.
		/// </summary>
		private void OpenInputPasswordPanel()
		{
			Singleton<AnalyticsManager>.Instance.CurrentPage("InputPassword");
			EnabledAction = true;
			_email = _UILoginIOS.Email;
			Singleton<UIDownloadContent>.Instance.Close();
			_UILoginIOS.Close();
			_UIInputPassword = ShowInputPasswordPopup(_UILoginHolder, Login, OpenForgotPasswordPopup, OnInputPasswordClosed);
		}

		/// <summary>
		/// Reopens the email step only while input is enabled, which login and other actions turn
		/// off.
		/// </summary>
		private void OnInputPasswordClosed()
		{
			Singleton<AnalyticsManager>.Instance.Click("CloseInputPassword");
			if(EnabledAction){
				OpenLoginIOSPanel();
			}
		}

		private void OpenLoginIOSPanel()
		{
			Singleton<AnalyticsManager>.Instance.CurrentPage("InputEmail");
			_UILoginIOS = ShowLoginIOS(_UILoginHolder, CheckEmailValid, OpenRegisterPanel);
		}

        /// <summary>
        /// PlayerPrefs.DeleteAll runs before the fields are checked, so even an empty-field attempt
        /// wipes the saved keys. The boot scene's "ResetData" flag is written back, so its wipe does
        /// not run again at the next start and log the parent out.
        /// </summary>
        private void Login()
        {
			Singleton<AnalyticsManager>.Instance.Click("Login");
			PlayerPrefs.DeleteAll();
			PlayerPrefs.SetInt("ResetData", 1);
			// The buttons stay disabled during the attempt. OnLoginFailed turns them back on.
			_UILogin.ToggleAllButtonActive(false);
            if (string.IsNullOrEmpty(_UILogin.Email) || string.IsNullOrEmpty(_UILogin.Password))
            {
                OnLoginFailed("Username atau Password tidak boleh kosong");
            }
            else
            {
                EnabledAction = false;
                Singleton<UIDownloadContent>.Instance.Open("Mengirim Data", false, false);
                Singleton<LoginManager>.Instance.Login(_UILogin.Email, _UILogin.Password, new UnityEngine.Events.UnityAction<bool>(OnEmailLoginSuccess), new UnityEngine.Events.UnityAction<string>(OnLoginFailed));
            }
        }

		/// <summary>
		/// Saves GuestMode 0 to PlayerPrefs and hides the parent menu's login buttons. Without a
		/// phone number set, it also closes the loading panel and the login panel and re-enables
		/// input. Both branches continue in OnLoginSuccess.
		/// </summary>
		private void OnEmailLoginSuccess(bool hasPhoneNumberSet)
		{
			Singleton<GameData>.Instance.GuestMode = 0;
            PlayerPrefs.SetInt("GuestMode", Singleton<GameData>.Instance.GuestMode);
			Singleton<UIDownloadContent>.Instance.UpdateInitial(initial: false);
			_parentMenuManager.ToggleLoginButtons(false);
            if (!hasPhoneNumberSet)
            {
                if (Singleton<UIGeneral>.Instance.Loading.IsLoading)
                {
                    Singleton<UIGeneral>.Instance.Loading.CloseLoadingPanel();
                }
                if (_UILogin != null)
                {
                    _UILogin.Close();
                }
                OnLoginSuccess();

                EnabledAction = true;
            }
            else
            {
                OnLoginSuccess();
            }
		}

        /// <summary>
        /// Clears a pending purchase or voucher request's overlays before device-login validation.
        /// The voucher request wins: it clears OpenIAPAfterLogin, so the purchase branch below is
        /// skipped.
        /// </summary>
        private void OnLoginSuccess()
        {
			Singleton<UIDownloadContent>.Instance.UpdateInitial(initial: false);
			if (Singleton<GameData>.Instance.OpenVoucherAfterLogin)
			{
				if(_parentMenuManager._UIParentApp != null){
					_parentMenuManager._UIParentApp.Close();
				}
				Singleton<HardButtonManager>.Instance.PushAction(OpenExitPopupAction);
				Singleton<GameData>.Instance.OpenIAPAfterLogin = false;
			}
            // A pending purchase closes every open menu overlay. It pops the episode world's back
            // action when that world was opened from Main, and pushes the exit action as the new
            // base.
            if (Singleton<GameData>.Instance.OpenIAPAfterLogin)
            {
                if(_fromMenu == Menu.Main && _episodeWorldManager._UIEpisodeWorld!=null && _episodeWorldManager._UIEpisodeWorld.IsOpen)
				{
					HardButtonManager.Instance.PopLastAction();
                }
                _episodeWorldManager.Close();
                if(Singleton<MiniGameMenuManager>.Instance.UIMiniGameMenu!=null){
					Singleton<MiniGameMenuManager>.Instance.UIMiniGameMenu.Close();
                }
                if(Singleton<ComicMenuManager>.Instance.UIComic!=null){
                    Singleton<ComicMenuManager>.Instance.UIComic.Close();
                }
                if(_UISelectSeasonPopup != null && _UISelectSeasonPopup._anim.IsOpen){
                	_UISelectSeasonPopup.Close ();
				}
				if(_parentMenuManager._UIParentApp!=null){
					_parentMenuManager._UIParentApp.Close();
				}
				Singleton<HardButtonManager>.Instance.PushAction(OpenExitPopupAction);
			} else {
				if(_parentMenuManager._UIParentApp!=null){
					_parentMenuManager._UIParentApp.Close();
				}
			}
			Singleton<PlayerDataManager>.Instance.ValidateDeviceLogin();
        }

		/// <summary>
		/// A guest with no player logged on is treated as validated. Otherwise the player is asked
		/// whether to move play to this device. Yes registers the device and No logs out.
		/// </summary>
		private void OnInvalidDeviceLogin()
		{
			if(!Singleton<PlayerDataManager>.Instance.IsLogOn && Singleton<GameData>.Instance.GuestMode==1){
				OnValidateDeviceSuccess();
				return;
			}
			Singleton<UIGeneral>.Instance.Loading.CloseLoadingPanel();
			Singleton<UIDownloadContent>.Instance.Close();
			_UIConfirm = UIUtility.ShowUIConfirmPopup(_UILoginHolder,
			"Kamu sedang bermain di HP lain. Kamu yakin mau memindahkan permainanmu ke HP ini?",
			delegate 
			{
				EnabledAction = false;
				// OnClosed is cleared before Close, so closing the popup after Yes does not also
				// run the popup's close handler.
				_UIConfirm.OnClosed = null;
				_UIConfirm.Close();
				Singleton<UIDownloadContent>.Instance.Open("Mengirim Data", false, false);
				Singleton<PlayerDataManager>.Instance.SendRegisterDeviceLogin();
				
			}, 
			delegate 
			{
				Singleton<LoginManager>.Instance.ClearLoginData();
				Singleton<PlayerDataManager>.Instance.DeleteParent();
				_parentMenuManager.Logout(false);
			});
			EnabledAction = true;
		}

        /// <summary>
        /// Closes the loading panel, leaves logout mode and fills the player view. A pending
        /// purchase opens the purchase window with bypass true. Otherwise it goes to the first
        /// menu.
        /// </summary>
        private void OnValidateDeviceSuccess()
        {
			Singleton<UIDownloadContent>.Instance.UpdateInitial(initial: false);
            Singleton<UIGeneral>.Instance.Loading.CloseLoadingPanel();
			Singleton<GameData>.Instance.LogoutMode = false;
			InitPlayerInformationView();
			if (Singleton<GameData>.Instance.OpenIAPAfterLogin)
			{
				Singleton<GameData>.Instance.OpenIAPAfterLogin = false;
				if(_UIPurchasing!=null){
					_UIPurchasing.Open(true);
				} else {
					_UIPurchasing = ShowPurchaseWindow(_UILoginHolder, true);
				}
			}
			else
			{
				GoToFirstMenu();
			}
        }

        /// <summary>
        /// With no player logged on, this is treated as success. Otherwise the saved login and
        /// parent are cleared, and an info popup leads to the login panel.
        /// </summary>
        private void OnValidateDeviceFailed(string message)
        {
			if(!Singleton<PlayerDataManager>.Instance.IsLogOn){
				OnValidateDeviceSuccess();
				return;
			}
			Singleton<LoginManager>.Instance.ClearLoginData();
            Singleton<PlayerDataManager>.Instance.DeleteParent();
            Singleton<UIGeneral>.Instance.Loading.CloseLoadingPanel();
            Singleton<GameData>.Instance.LastSceneType = SceneType.Menu;
           
            EnabledAction = true;
            ShowPopupInfo("Akunmu sedang dimainkan di HP lain. Kamu akan logout dari HP ini", delegate
            {
                EnabledAction = false;
                ShowLoginPanel();
            });
        }

        /// <summary>
        /// After the device is registered, it loads the user, which ends in OnLoadUserSuccess, and
        /// deletes the Google set-password key that InitView checks.
        /// </summary>
        private void OnRegisterDeviceLoginSuccess()
        {
			Singleton<UIDownloadContent>.Instance.UpdateInitial(initial: false);
            Singleton<UIDownloadContent>.Instance.Close();
            Singleton<PlayerDataManager>.Instance.LoadUser();
            if (PlayerPrefs.HasKey("GoogleLoginSetPassword"))
            {
                PlayerPrefs.DeleteKey("GoogleLoginSetPassword");
                PlayerPrefs.Save();
            }
        }

		private void OpenRegisterPanel()
		{
			Singleton<AnalyticsManager>.Instance.CurrentPage("Register");
			_UIRegister = ShowRegister(_UILoginHolder, Register);
		}

		/// <summary>
		/// Rejects empty fields and mismatched passwords through OnLoginFailed before sending
		/// anything.
		/// </summary>
		private void Register()
		{
			Singleton<AnalyticsManager>.Instance.Click("Register");
			if (string.IsNullOrEmpty(_UIRegister.Email) || string.IsNullOrEmpty(_UIRegister.Password) || string.IsNullOrEmpty(_UIRegister.ConfirmPassword))
			{
				OnLoginFailed("Username, Password, atau Ulang Password tidak boleh kosong");
			}
			else if (_UIRegister.Password != _UIRegister.ConfirmPassword)
			{
				OnLoginFailed("Password Tidak Sama");
			}
			else
			{
				EnabledAction = false;
				Singleton<UIDownloadContent>.Instance.Open("Mengirim Data", false, false);
				Singleton<LoginManager>.Instance.Register(_UIRegister.Email, _UIRegister.Password, new UnityEngine.Events.UnityAction<bool>(OnRegisterSuccess), new UnityEngine.Events.UnityAction<string>(OnRegisterFailed));
			}

		}

		/// <summary>
		/// When the success popup is dismissed, the top back action runs and the flow continues as
		/// an email login with the same phone-number flag.
		/// </summary>
		private void OnRegisterSuccess(bool hasSetPhoneNumber)
		{
			Singleton<AnalyticsManager>.Instance.Click("RegisterSuccess");
			EnabledAction = true;
			Singleton<UIDownloadContent>.Instance.Close();
			UIUtility.ShowSelamatPopup(_UICanvas.transform, _succcessIcon, "Terima Kasih telah daftar", delegate{
				EnabledAction = false;
				PopLastAction();
				OnEmailLoginSuccess(hasSetPhoneNumber);
			});
		}

		private void OnRegisterFailed(string message)
		{
			Singleton<UIDownloadContent>.Instance.Close();
			Singleton<UIErrorMessage>.Instance.Open(message);
			EnabledAction = true;
		}
		
		public void CloseLoginHardBtn()
		{
			if (_UILogin != null)
			{
				_UILogin.Close();
			}
		}

		/// <summary>
		/// Turns the bare codes "1" to "6" and their negatives into display messages. For example,
		/// "-4" and "4" both give the server-problem text with "(Error: 0 4)". Any other message is
		/// shown unchanged.
		/// </summary>
		private void OnLoginFailed(string message)
		{
			
			if (_UILogin != null)
			{
				_UILogin.ToggleAllButtonActive(true);
			}
			
			if(string.Equals(message,"-1", StringComparison.Ordinal) || string.Equals(message,"1", StringComparison.Ordinal)){
				message = "Ada masalah komunikasi dengan server\n(Error: 0 1)";
			}
			if(string.Equals(message,"-2", StringComparison.Ordinal) || string.Equals(message,"2", StringComparison.Ordinal)){
				message = "Ada masalah komunikasi dengan server\n(Error: 0 2)";
			}
			if(string.Equals(message,"-3", StringComparison.Ordinal) || string.Equals(message,"3", StringComparison.Ordinal)){
				message = "Ada masalah komunikasi dengan server\n(Error: 0 3)";
			}
			if(string.Equals(message,"-4", StringComparison.Ordinal) || string.Equals(message,"4", StringComparison.Ordinal)){
				message = "Server sedang mengalami gangguan\n(Error: 0 4)";
			}
			if(string.Equals(message,"-5", StringComparison.Ordinal) || string.Equals(message,"5", StringComparison.Ordinal)){
				message = "Ada masalah komunikasi dengan server\n(Error: 0 5)";
			}
			if(string.Equals(message,"-6", StringComparison.Ordinal) || string.Equals(message,"6", StringComparison.Ordinal)){
				message = "Ada masalah komunikasi dengan server\n(Error: 0 6)";
			}
			
			// During startup the loading panel is still up, so the login panel opens instead of an
			// error popup.
			if (Singleton<UIGeneral>.Instance.Loading.IsLoading){
				ShowLoginPanel();
			} else {
				Singleton<UIDownloadContent>.Instance.Close();
				Singleton<UIErrorMessage>.Instance.Open(message);
				EnabledAction = true;
			}
            // Every failure also clears the saved login data and the parent record.
            Singleton<LoginManager>.Instance.ClearLoginData();
            Singleton<PlayerDataManager>.Instance.DeleteParent();
		}

		/// <summary>
		/// During startup, a selected child whose data is ready shows the menu, and one that is not
		/// ready is loaded from the saved ChildIndex. With no child selected, or outside startup,
		/// child 0 is loaded.
		/// </summary>
		private void OnLoadUserSuccess()
		{
			Singleton<UIDownloadContent>.Instance.UpdateInitial(initial: false);
			if (Singleton<UIGeneral>.Instance.Loading.IsLoading)
			{
				if (Singleton<PlayerDataManager>.Instance.HasChildSelected)
				{
					if (Singleton<PlayerDataManager>.Instance.IsChildDataInitialized)
					{
						InitPlayerInformationView();
						GoToFirstMenu();
						Singleton<UIGeneral>.Instance.Loading.CloseLoadingPanel();
					}
					else
					{
						Singleton<PlayerDataManager>.Instance.LoadChild(PlayerPrefs.GetInt("ChildIndex"));
					}
				}
				else
				{
					Singleton<PlayerDataManager>.Instance.LoadChild(0);
				}
			}
			else
			{
				Singleton<PlayerDataManager>.Instance.LoadChild(0);
			}
		}

		/// <summary>
		/// During startup it only closes the loading panel. Otherwise it closes the download popup,
		/// the login panel and the data-differs popup.
		/// </summary>
		private void OnLoadChildSuccess()
		{
			Singleton<UIDownloadContent>.Instance.UpdateInitial(initial: false);
			if (Singleton<UIGeneral>.Instance.Loading.IsLoading)
			{
				Singleton<UIGeneral>.Instance.Loading.CloseLoadingPanel();
			}
			else
			{
				Singleton<UIDownloadContent>.Instance.Close();

				if (_UILogin != null)
				{
					_UILogin.Close();
				}
				if (_UIConfirmDataDifferent != null)
				{
					_UIConfirmDataDifferent.Close();
				}
			}
			Singleton<AnnouncementCenterManager>.Instance.Init();
			InitPlayerInformationView();
			// During a purchase the child reload only clears the flag, and no screen change
			// happens.
			if(Singleton<GameData>.Instance.IsDoingPurchase)
			{
				Singleton<GameData>.Instance.IsDoingPurchase = false;	
			}
			else
			{
				GoToFirstMenu ();
				CloseLoginHardBtn ();
				// After a login started for a purchase or voucher, it pops the login's back action
				// plus one per overlay that was open. It then opens the purchase window or the
				// voucher input and clears the flag.
				if (Singleton<GameData>.Instance.OpenIAPAfterLogin || Singleton<GameData>.Instance.OpenVoucherAfterLogin)
				{
					Singleton<HardButtonManager>.Instance.PopLastAction();
                    if (_episodeWorldManager._UIEpisodeWorld != null && _episodeWorldManager._UIEpisodeWorld.IsOpen)
                    {
						Singleton<HardButtonManager>.Instance.PopLastAction();
                    }
                    if (UiMinigameWasOpen)
                   {
						UiMinigameWasOpen = false;
						Singleton<HardButtonManager>.Instance.PopLastAction();
                   }
                    if (UiComicWasOpen)
                    {
						UiComicWasOpen = false;
						Singleton<HardButtonManager>.Instance.PopLastAction();
                    }
                    if (ParentAltWasUsed)
                    {
						ParentAltWasUsed = false;
						Singleton<HardButtonManager>.Instance.PopLastAction();
                    }
					if (Singleton<GameData>.Instance.OpenIAPAfterLogin)
					{
						Singleton<GameData>.Instance.OpenIAPAfterLogin = false;
						if(_UIPurchasing != null)
						{
							_UIPurchasing.Open(true);
						} else {
							_UIPurchasing = ShowPurchaseWindow(_UILoginHolder, true);
						}
					}
					if (Singleton<GameData>.Instance.OpenVoucherAfterLogin)
					{
						Singleton<GameData>.Instance.OpenVoucherAfterLogin = false;
						ParentMenu.OpenInputVocPopup();
					}
				}
			}
		}

		/// <summary>
		/// With no player logged on, this is treated as success. Otherwise the child, the login
		/// data and the parent are all cleared before the error or login panel is shown.
		/// </summary>
		private void OnLoadChildFailed(string errorMessage)
		{
			if(!Singleton<PlayerDataManager>.Instance.IsLogOn){
				OnLoadChildSuccess();
				return;
			}
			Singleton<GameData>.Instance.IsDoingPurchase = false;
            Singleton<PlayerDataManager>.Instance.DeleteChild();
            Singleton<LoginManager>.Instance.ClearLoginData();
            Singleton<PlayerDataManager>.Instance.DeleteParent();
			if (Singleton<UIGeneral>.Instance.Loading.IsLoading){
				ShowLoginPanel();
				Singleton<UIGeneral>.Instance.Loading.CloseLoadingPanel();
			} else {
				Singleton<UIDownloadContent>.Instance.Close();
				Singleton<UIErrorMessage>.Instance.Open(errorMessage);
			}
			EnabledAction = true;
		}

		/// <summary>
		/// Loads the login prefab from Resources on every call and instantiates a new panel,
		/// replacing the _UILogin reference. The loading panel stays up while a Google login is
		/// running.
		/// </summary>
		public void ShowLoginPanel()
		{
			if (!Singleton<GameData>.Instance.IsDoingGoogleLogin)
			{
				Singleton<UIGeneral>.Instance.Loading.CloseLoadingPanel();
			}
			Singleton<AnalyticsManager>.Instance.CurrentPage("AndroidLogin");
			_UILogin = Resources.Load<UILogin>("UI/UI Login");
			_UILogin = Instantiate(_UILogin);
			_UILogin.Init();
			_UILogin.transform.SetParent(_UILoginHolder, false);
			_UILogin.SetOkButtonAction(
			delegate ()
			{
				Login();
			});
			_UILogin.SetLupaKataSandiButtonAction(
			delegate ()
			{
				OpenForgotPasswordPopup();
			});
			_UILogin.SetGoogleLogin(
			delegate ()
			{
				GoogleLogin();
			});
			_UILogin.Open();

			EnabledAction = true;
		}

		/// <summary>
		/// SelectChild receives the index of the child the user picks.
		/// </summary>
		private void OpenSelectChildPanel()
		{
			_UISelectChild = Instantiate(_UISelectChildPrefab);
			_UISelectChild.Init();
			_UISelectChild.transform.SetParent(_UILoginHolder, false);
			_UISelectChild.Open(Singleton<PlayerDataManager>.Instance.Parent.Childs, SelectChild);
		}

		private void OpenForgotPasswordPopup()
		{
			Singleton<AnalyticsManager>.Instance.CurrentPage("LupaSandi");
			_UIForgotPassword = ShowForgotPasswordPopup(_UILoginHolder, LupaKataSandi);
		}

		/// <summary>
		/// Results arrive through the LoginManager forgot-password events subscribed in
		/// AttachCallback.
		/// </summary>
		private void LupaKataSandi()
		{
			Singleton<AnalyticsManager>.Instance.Click("LupaSandi");
			if (string.IsNullOrEmpty(_UIForgotPassword.Email))
			{
				OnLoginFailed("Email tidak boleh kosong");
			}
			else
			{
				EnabledAction = false;
				Singleton<UIDownloadContent>.Instance.Open("Mengirim Data", false, false);
				Singleton<LoginManager>.Instance.ForgotPassword(_UIForgotPassword.Email);
			}
		}

		private void OnForgotPasswordSuccess()
		{
			EnabledAction = true;
			Singleton<UIDownloadContent>.Instance.Close();
			// Dismissing the success popup runs the top back action.
			UIUtility.ShowSelamatPopup(_UILoginHolder, _succcessIcon, "Permintaan untuk reset Password sudah dikirim ke email", PopLastAction);
		}

		private void OnForgotPasswordFailed(string message)
		{
			Singleton<UIDownloadContent>.Instance.Close();
			Singleton<UIErrorMessage>.Instance.Open(message);
			EnabledAction = true;
		}

		/// <summary>
		/// Wipes PlayerPrefs and writes ResetData exactly as Login does before handing off to
		/// LoginManager's Google login.
		/// </summary>
		private void GoogleLogin()
        {
			Singleton<AnalyticsManager>.Instance.Click("GoogleLogin");
			PlayerPrefs.DeleteAll();
			PlayerPrefs.SetInt("ResetData", 1);
            _UILogin.ToggleAllButtonActive(false);
		
			EnabledAction = false;

			Singleton<UIDownloadContent>.Instance.Open("Mengirim Data", false, false);
			Singleton<LoginManager>.Instance.GoogleLogin(new UnityEngine.Events.UnityAction<bool>(OnGoogleLoginSuccess), new UnityEngine.Events.UnityAction(OnGoogleLoginCanceled), new UnityEngine.Events.UnityAction<string>(OnGoogleLoginFailed));
		}

        /// <summary>
        /// Saves GuestMode 0 and writes PlayerPrefs to disk at once, then continues as in the email
        /// success path.
        /// </summary>
        private void OnGoogleLoginSuccess(bool hasPhoneNumberSet)
        {
            Singleton<GameData>.Instance.IsDoingGoogleLogin = false;
            _parentMenuManager.ToggleLoginButtons(false);
			Singleton<GameData>.Instance.GuestMode = 0;
            PlayerPrefs.SetInt("GuestMode", 0);
            PlayerPrefs.Save();
            if (!hasPhoneNumberSet)
            {
				
                Singleton<UIDownloadContent>.Instance.Close();
                OnLoginSuccess();

                EnabledAction = true;
            }
            else
            {
                OnLoginSuccess();
            }
        }

        /// <summary>
        /// Rebuilds the login panel if it is gone. Otherwise it turns the panel's buttons back on.
        /// </summary>
        private void OnGoogleLoginCanceled()
        {
            Singleton<UIDownloadContent>.Instance.Close();
            Singleton<GameData>.Instance.IsDoingGoogleLogin = false;
            Singleton<UIGeneral>.Instance.Loading.CloseLoadingPanel();

            if(_UILogin == null)
            {
                ShowLoginPanel();
            }
            else
            {
                _UILogin.ToggleAllButtonActive(true);
                EnabledAction = true;
                Singleton<UIDownloadContent>.Instance.Close();
            }
        }

        /// <summary>
        /// Same recovery as a cancel. An error popup is shown only when the message is non-empty.
        /// </summary>
        private void OnGoogleLoginFailed(string message)
        {
            Singleton<UIDownloadContent>.Instance.Close();
            Singleton<GameData>.Instance.IsDoingGoogleLogin = false;
            Singleton<UIGeneral>.Instance.Loading.CloseLoadingPanel();

            if(_UILogin == null)
            {
                ShowLoginPanel();
            }
            else
            {
                _UILogin.ToggleAllButtonActive(true);
            }

            Singleton<UIDownloadContent>.Instance.Close();
            if (!string.IsNullOrEmpty(message))
            {
                Singleton<UIErrorMessage>.Instance.Open(message);
            }
            EnabledAction = true;
        }

		private void OnSetPasswordFailed(string message)
		{
			Singleton<LoginManager>.Instance.ClearLoginData();
			Singleton<UIDownloadContent>.Instance.Close();
			Singleton<UIErrorMessage>.Instance.Open(message);
			EnabledAction = true;
		}

		/// <summary>
		/// Each call instantiates a new info popup under the login holder. OnClosed is set before
		/// Open, so a popup closed at once still runs it.
		/// </summary>
		public void ShowPopupInfo(string message, UnityEngine.Events.UnityAction OnClosed = null)
		{
			UIInfo UI = Instantiate(_UIInfo);
			UI.OnClosed = OnClosed;
			UI.transform.SetParent(_UILoginHolder, false);
			UI.Open(message);
		}

		private void ShowEventPopUp()
		{
			ShowPopupInfo("Ada event baru lhoooooo!!");
		}

		/// <summary>
		/// While the purchase or contact window exists, the announcement center is skipped and the
		/// gift check runs directly.
		/// </summary>
		private void CheckPengumumanInfo()
		{
			if(_UIPurchasing!=null || _UIContactUs!=null){
				CheckUnlockedSeasonInfo();
				return;
			}
			Singleton<AnnouncementCenterManager>.Instance.OpenUIAnnouncementCenterPopup(delegate
			{
				
			}, delegate
			{
				Singleton<AnalyticsManager>.Instance.CurrentPage("MainMenu");
				CheckUnlockedSeasonInfo();
			});
		}

		/// <summary>
		/// With unlocked seasons queued, it disables input, saves them as read, plays the drum and
		/// opens the gift popup. The burst then leads to one detail popup per queued season, and
		/// input comes back when the gift popup closes.
		/// </summary>
		public void CheckUnlockedSeasonInfo()
		{
			if (Singleton<PlayerDataManager>.Instance.Parent.UnlockedSeasons.Count > 0)
			{
				EnabledAction = false;
				Singleton<PlayerDataManager>.Instance.SaveUnlockedSeasonsRead();
				Singleton<AudioManager>.Instance.PlaySFX(_drumSFX);
				_UIKado = Instantiate(_UIKadoPrefab);
				
				_UIKado.Init();
				_UIKado.OnClosed = OnKadoClosed;
				_UIKado.OnKadoOpened += OnKadoOpened;
				_UIKado.OnMeledak += OnMeledak;
				_UIKado.transform.SetParent(_UILoginHolder, false);
				_UIKado.Open();
			}
		}

		private void OnKadoClosed()
		{
			EnabledAction = true;
		}

		/// <summary>
		/// Unsubscribes itself, so it runs once for each gift popup.
		/// </summary>
		private void OnKadoOpened()
		{
			_UIKado.OnKadoOpened -= OnKadoOpened;
		}

		private void OnMeledak()
		{
			Singleton<AudioManager>.Instance.StopSFX(_drumSFX);
			Singleton<AudioManager>.Instance.PlaySFX(_meledakSFX);
			_UIKado.PlayBurst();
			ShowKadoDetailPopup();
		}

		/// <summary>
		/// Dequeues one season and shows its title, arc titles and icon. An unknown season id
		/// closes the gift popup, and any seasons still queued stay queued.
		/// </summary>
		private void ShowKadoDetailPopup()
		{
			string unlockedSeason = Singleton<PlayerDataManager>.Instance.Parent.UnlockedSeasons.Dequeue();

			SeasonData seasonData = Singleton<ContentDataManager>.Instance.GetSeasons(unlockedSeason);
			if (seasonData != null)
			{
				string seasonTitle = seasonData.Title;
				string[] arcTitlesInSeason = Singleton<ContentDataManager>.Instance.GetArcTitleListOfSeason(unlockedSeason);

				UINewSeason UI = Instantiate(_UINewSeasonPrefab);
				UI.Init(seasonTitle, arcTitlesInSeason, Singleton<ContentDataManager>.Instance.GetSeasonIcon(seasonData));
				UI.OnClosed = OnKadoDetailClosed;
				UI.transform.SetParent(_UILoginHolder, false);
				UI.Open();
				EnabledAction = true;
			}
			else
			{
				_UIKado.Close();
			}
		}

		/// <summary>
		/// Shows the next queued season, or closes the gift popup once the queue is empty.
		/// </summary>
		private void OnKadoDetailClosed()
		{
			EnabledAction = false;
			if (Singleton<PlayerDataManager>.Instance.Parent.UnlockedSeasons.Count > 0)
			{
				ShowKadoDetailPopup();
			}
			else
			{
				_UIKado.Close();
			}
		}

		/// <summary>
		/// Keys come from animation events on the menu Animator, so they must match those event
		/// strings. A null or unknown key does nothing.
		/// </summary>
		private void OnEventMainMenuAnimationRaises(string key)
		{
			if (key != null)
			{
				switch (key)
				{
					case "DisableAction":
						EnabledAction = false;
						break;

					case "EnableAction":
						EnabledAction = true;
						break;

					case "OpenEventInfo":
						ShowEventPopUp();
						break;
					
					case "OpenParentInfo":
						break;

					case "OpenEpisodeWorldUI":
						_episodeWorldManager.Open();
						break;

					case "CloseEpisodeWorldUI":
						EnabledAction = false;
						_episodeWorldManager.Close();
						break;

					case "FadeIn":
                        FadeScreenCanvas fadeScreenCanvas = Instantiate(_fadeScreen);
                        fadeScreenCanvas.transform.SetParent(_UICanvas.transform, false);
						fadeScreenCanvas.Fade(1f, 0.5f, null);
						break;

					case "CheckEpisodeProgress":
						StartCoroutine(CheckEpisodeProgress());
						break;

					case "CheckMiniGameProgress":
						EnabledAction = false;
						_fromMenu = Menu.None;
						Singleton<MiniGameMenuManager>.Instance.OpenUIMiniGame();
						break;

					case "CheckPengumumanInfo":
						CheckPengumumanInfo();
						break;

					// The season popup reopens after the world closes, unless a purchase is
					// pending.
					case "OnEpisodeWorldClosed":
						_episodeWorldManager.UnLoadWorld();
                        if(!Singleton<GameData>.Instance.OpenIAPAfterLogin){
							ShowSelectSeason();
                        }
						EnabledAction = true;
						break;

					case "GoToNextSeason":
						_episodeWorldManager.MoveSeason();
						break;
				}
			}
		}

		/// <summary>
		/// Only the unlock-episodes key and the turn-off-date-locking key act. Each plays the
		/// energy sound.
		/// </summary>
		private void OnFiniteStateEventRaises(string key)
		{
			if (key != null)
			{
				switch (key)
				{
					case "PlayerPlayTutorialAndAliMuza":
						break;

					case "UnlockEpisodeCheatActivated":
						UnlockAllEpisodes();
						Singleton<AudioManager>.Instance.PlaySFX("energi_kebaikan");
						break;

					case "TurnOffEpisodeDateLockingSystem":
						Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.TurnOffEpisodeDateLockingSystem();
						Singleton<AudioManager>.Instance.PlaySFX("energi_kebaikan");
						break;

					case "PlayEpisodeAfterGiveUp":
						break;
				}
			}
		}

		private void SetMiniGameStar(UIMiniGameItem UIMiniGame, int starState)
		{
			UIMiniGame.SetStarSprite(_miniGameStars[starState]);
		}

		/// <summary>
		/// Adds the given amount to the child's EnergiKebaikan and refreshes the score view.
		/// </summary>
		private void UpdateEnergiKebaikan(int energiKebaikan)
		{
			Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.EnergiKebaikan += energiKebaikan;
			_energiKebaikan.Score = Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.EnergiKebaikan;
			_energiKebaikan.UpdateView();
		}

		/// <summary>
		/// Removes the global FirstTimePlay key and writes a key scoped to the parent's id in its
		/// place.
		/// </summary>
		private void MarkHasFirstTimePlay()
		{
			if (PlayerPrefs.HasKey("FirstTimePlay"))
			{
				PlayerPrefs.DeleteKey("FirstTimePlay");
			}
			
			PlayerPrefs.SetInt(PlayerPrefsKey.FirstTimePlay(Singleton<PlayerDataManager>.Instance.Parent.Id), 1);
			PlayerPrefs.Save();
		}

		private void OnApplicationQuit()
		{
			Singleton<AnalyticsManager>.Instance.CurrentPage("Exit");
		}

		private UnityEngine.Events.UnityAction GenerateHowToUnlockMiniGamePopup(int arcNumber)
		{
			return new UnityEngine.Events.UnityAction(() =>
			{
				// An arcNumber of -1 shows N/A. Any other number is passed through ToDigitalNumber
				// with a width of 2.
				ShowPopupInfo(string.Format("Mainkan Tema {0} untuk membuka game ini!", arcNumber != -1 ? StringExtend.ToDigitalNumber(arcNumber.ToString(), 2) : "N/A"));
			});
		}

		/// <summary>
		/// Stores the target in _toMenu, so the permission callbacks know which AR content to load.
		/// A granted request goes on to CheckVuforiaInit, and a refusal only re-enables input.
		/// </summary>
		private void CheckCameraPermission(Menu to)
		{
			_toMenu = to;
			bool isPermitted = UniAndroidPermission.IsPermitted(AndroidPermission.CAMERA);
			if (isPermitted)
			{
				LoadAROrColoringAR();
			}
			else
			{
				EnabledAction = false;
				UniAndroidPermission.RequestPremission(AndroidPermission.CAMERA, CheckVuforiaInit, OnRequestCameraNotPermit);
			}
		}

		private void OnRequestCameraNotPermit()
		{
			EnabledAction = true;
		}

		/// <summary>
		/// Loads at once if Vuforia is already initialized. Otherwise the coroutine initializes it
		/// first.
		/// </summary>
		private void CheckVuforiaInit()
		{
			if (Vuforia.VuforiaRuntime.Instance.HasInitialized)
			{
				EnabledAction = false;
				LoadAROrColoringAR();
			}
			else
			{
				StartCoroutine(InitVuforia());
			}
		}

		/// <summary>
		/// Starts Vuforia initialization and waits to the end of the frame before loading.
		/// </summary>
		private IEnumerator InitVuforia()
		{
			Vuforia.VuforiaRuntime.Instance.InitVuforia();
			yield return new WaitForEndOfFrame();
			EnabledAction = false;
			LoadAROrColoringAR();
		}

		private void LoadAROrColoringAR()
		{
			if (_toMenu == Menu.AR)
			{
				LoadAR();
			}
			else if (_toMenu == Menu.ColoringAR)
			{
				LoadColoringAR();
			}
		}

		/// <summary>
		/// Disables input and shows the sending popup. The reply is handled in
		/// OnSendUnlockArcRequestCompleted.
		/// </summary>
		private void SendUnlockArcRequest(string arcId)
		{
			EnabledAction = false;
			Singleton<UIDownloadContent>.Instance.Open("Mengirim Data", false, false);
			UnlockArcRequest request = new UnlockArcRequest();
			request.OnCompleted = OnSendUnlockArcRequestCompleted;
			request.SendRequest(Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.Id, arcId);
		}

		/// <summary>
		/// Always closes the sending popup and re-enables input. On success it closes the stored
		/// confirm popup; on failure it shows the error code in the message.
		/// </summary>
		private void OnSendUnlockArcRequestCompleted(BaseActionResult result)
		{
			Singleton<UIDownloadContent>.Instance.Close();
			if (result.ErrorCode == 0)
			{
				_UIConfirm.Close();
				ShowPopupInfo("Kamu baru saja mengirimkan permintaan VIP ke orang tuamu. Ayo beritahu orangtuamu untuk cek permintaannya!");
			}
			else
			{
				Singleton<UIErrorMessage>.Instance.Open("Permintaanmu gagal dikirim. Periksa kembali koneksi internetmu\nError: 2 " + result.ErrorCode);
			}
			EnabledAction = true;
		}

		/// <summary>
		/// Guests get no animation. The sequence is: "Max" or "+star" floats at the star's
		/// position, the star count updates after 0.5 s, the star sprite updates 1 s later unless
		/// already maxed, and then the energy popup shows if any was gained.
		/// </summary>
		private IEnumerator ShowGetStarMiniGameAnimation(PlayerProgress.MiniGameGrindingProgress miniGame, UIMiniGameItem uiMiniGame, int star, bool isMax, int energiKebaikan)
		{
			if (Singleton<GameData>.Instance.GuestMode == 1)
			{
				yield break;
			}
			GameObject floatingEffect = Instantiate(_floatingTextEffectPrefab);
			Text floatingEffectText = floatingEffect.GetComponentInChildren<Text>();
			floatingEffectText.text = isMax ? "Max" : string.Format("+{0}", star);
			floatingEffect.transform.SetParent(_UILoginHolder, false);
			floatingEffect.transform.position = uiMiniGame.Star.transform.position;
			yield return new WaitForSeconds(0.5f);
			uiMiniGame.SetStar(miniGame.GrindingStar, true);
			yield return new WaitForSeconds(1f);
			if (!isMax)
			{
				SetMiniGameStar(uiMiniGame, miniGame.StarState);
			}
			if (energiKebaikan > 0)
			{
				yield return new WaitForEndOfFrame();
				Singleton<UIGeneral>.Instance.OpenEnergiKebaikan(energiKebaikan, Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.EnergiKebaikan, null);
			}
		}

		/// <summary>
		/// Runs from an animation event when the episode world opens. If an episode was just
		/// played, it moves the pawn there, animates newly earned stars and any newly unlocked
		/// episode, and clears the saved keys. The loading panel is closed on every path.
		/// </summary>
		private IEnumerator CheckEpisodeProgress()
		{
			EnabledAction = false;
			if (PlayerPrefs.HasKey(PlayerPrefsKey.EpisodeBeingPlayedId()))
			{
				_episodeWorldManager.ZoomIn();
				string episodeId = PlayerPrefs.GetString(PlayerPrefsKey.EpisodeBeingPlayedId());
				EpisodeData episode = Singleton<ContentDataManager>.Instance.GetEpisode(episodeId);
				UIEpisodeItem UIEpisode = null;
				if (episode != null)
				{
					int newCollectedAchievement = PlayerPrefs.GetInt(PlayerPrefsKey.EpisodeBeingPlayedTrophy());
					PlayerProgress.ArcProgress arcProgress;
					PlayerProgress.EpisodeProgress episodeProgress;
					if (Singleton<GameData>.Instance.GuestMode == 1)
					{
						arcProgress = OfflineGuestData.Instance.guestArcProgress;
						episodeProgress = OfflineGuestData.Instance.GetEpisodeById(episode.EpisodeId);
					}
					else
					{
						arcProgress = Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.GetArcProgress(episode.ArcMongoId);
						episodeProgress = arcProgress.GetEpisodeProgress(episode.EpisodeId);
					}

					// The saved trophy count is the number gained this run. For example, a total
					// of 3 with 2 new gives an old total of 1, so the stars animate from 1 to 3.
					int oldTotalCollectedAchievement = episodeProgress.TotalCollectedAchievement - newCollectedAchievement;
					int currentTotalCollectedAchivement = episodeProgress.TotalCollectedAchievement;

					// The keys are deleted before any animation, so a later world open does not
					// replay this result.
					PlayerPrefs.DeleteKey(PlayerPrefsKey.EpisodeBeingPlayedId());
					PlayerPrefs.DeleteKey(PlayerPrefsKey.EpisodeBeingPlayedTrophy());
					PlayerPrefs.Save();

					UIEpisode = _episodeWorldManager.GetUIEpisode(episode);
					if (UIEpisode != null)
					{
						_episodeWorldManager.SetPionPosition(UIEpisode);
						_episodeWorldManager.FocusOnPion();

						EpisodeData nextEpisode = null;
						UIEpisodeItem UINextEpisode = null;
						if (PlayerPrefs.HasKey(PlayerPrefsKey.EpisodeBeingPlayedNewEpisode()))
						{
							string nextEpisodeId = PlayerPrefs.GetString(PlayerPrefsKey.EpisodeBeingPlayedNewEpisode());
							nextEpisode = Singleton<ContentDataManager>.Instance.GetEpisode(nextEpisodeId);

							if (nextEpisode != null)
							{
								UINextEpisode = _episodeWorldManager.GetUIEpisode(nextEpisode);
								if (UINextEpisode != null)
								{
									// The unlocked next episode's button is set hidden here, so
									// ShowGetNewEpisodeAnimation can reveal it.
									_episodeWorldManager.SetEpisodeButtonView(UINextEpisode, false, false, false, false);
								}
							}
						}

						if (currentTotalCollectedAchivement > oldTotalCollectedAchievement)
						{
							_episodeWorldManager.SetEpisodeStarView(UIEpisode, true, oldTotalCollectedAchievement);
							Singleton<UIGeneral>.Instance.Loading.CloseLoadingPanel();
							yield return StartCoroutine(ShowGetStarEpisodeAnimation(UIEpisode, oldTotalCollectedAchievement, currentTotalCollectedAchivement));
						}
						else
						{
							Singleton<UIGeneral>.Instance.Loading.CloseLoadingPanel();
						}

						if (PlayerPrefs.HasKey(PlayerPrefsKey.EpisodeBeingPlayedNewEpisode()))
						{
							PlayerPrefs.DeleteKey(PlayerPrefsKey.EpisodeBeingPlayedNewEpisode());
							PlayerPrefs.Save();

							if (UINextEpisode != null && UIEpisode != null)
							{
								yield return StartCoroutine(_episodeWorldManager.ShowGetNewEpisodeAnimation(UINextEpisode));
								StartCoroutine(_episodeWorldManager.DelayedAutoOpenEpisodeSelect(nextEpisode));
							}
						}
						_episodeWorldManager.OpenUI();
					}
					else
					{
						Singleton<UIGeneral>.Instance.Loading.CloseLoadingPanel();
						_episodeWorldManager.Open();
					}
				}
				else
				{
					Singleton<UIGeneral>.Instance.Loading.CloseLoadingPanel();
					_episodeWorldManager.Open();
				}
			}
			else
			{
				Singleton<UIGeneral>.Instance.Loading.CloseLoadingPanel();
				_episodeWorldManager.Open();
			}

			// Clears the tutorial flag once the episode flow is back in the world. A completed
			// episode also runs CheckLogin.
			if (Singleton<GameData>.Instance.TempProgress.HasCompletedEpisode)
			{
				if (Singleton<GameData>.Instance.Tutorial)
				{
					Singleton<GameData>.Instance.Tutorial = false;
				}
				CheckLogin();
			}
			else if (Singleton<GameData>.Instance.Tutorial)
			{
				Singleton<GameData>.Instance.Tutorial = false;
			}

			EnabledAction = true;
		}

		/// <summary>
		/// Applies the star reward from the last mini-game run, but only when its saved id matches
		/// an item in the mini-game menu. Input is re-enabled at the end either way.
		/// </summary>
		private IEnumerator CheckMiniGameProgress()
		{
			if (Singleton<UIGeneral>.Instance.Loading.IsLoading)
			{
				Singleton<UIGeneral>.Instance.Loading.CloseLoadingPanel();
			}

			if (PlayerPrefs.HasKey(PlayerPrefsKey.MiniGameBeingGrindedId()) && Singleton<MiniGameMenuManager>.Instance.UIMiniGameDict.ContainsKey(PlayerPrefs.GetString(PlayerPrefsKey.MiniGameBeingGrindedId())))
			{
				string miniGameId = PlayerPrefs.GetString(PlayerPrefsKey.MiniGameBeingGrindedId());
				int star = PlayerPrefs.GetInt(PlayerPrefsKey.MiniGameBeingGrindedStar());
				UIMiniGameItem miniGameItem = Singleton<MiniGameMenuManager>.Instance.UIMiniGameDict[miniGameId];

				// Only the vertical offset is kept, so the list scrolls the rewarded item level
				// with the first item.
				Vector3 scrollValue = Vector3.zero;
				if (Singleton<MiniGameMenuManager>.Instance.FirstMiniGame != null)
				{
					scrollValue = Singleton<MiniGameMenuManager>.Instance.FirstMiniGame.transform.position - miniGameItem.transform.position;
				}
				scrollValue.x = scrollValue.z = 0f;
				Singleton<MiniGameMenuManager>.Instance.UIMiniGameMenu.AddScroll(scrollValue);

				PlayerProgress.MiniGameGrindingProgress progress = Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.GetMiniGameGrindingProgress(miniGameId);
				// isMax is read before the stars are added, so "Max" shows only if the game was
				// already at the cap. The new total is clamped, so with a cap M, M − 1 stars plus
				// 3 gives M.
				bool isMax = progress.GrindingStar >= Constants.MaxMiniGameGrindingStar;
				int prevStarState = progress.StarState;
				progress.GrindingStar = Mathf.Clamp(progress.GrindingStar + star, 0, Constants.MaxMiniGameGrindingStar);
				int currentStarState = progress.StarState;

				int energiKebaikan = GARRETRA.Utility.Utility.CalculateEnergiKebaikanFromGrindingMiniGameStar(prevStarState, currentStarState);
				UpdateEnergiKebaikan(energiKebaikan);

				// The keys are deleted and the progress saved before the animation, so the reward
				// is applied only once.
				PlayerPrefs.DeleteKey(PlayerPrefsKey.MiniGameBeingGrindedId());
				PlayerPrefs.DeleteKey(PlayerPrefsKey.MiniGameBeingGrindedStar());
				Singleton<PlayerDataManager>.Instance.Save(false);
				PlayerPrefs.Save();

				yield return StartCoroutine(ShowGetStarMiniGameAnimation(progress, miniGameItem, star, isMax, energiKebaikan));
			}

			EnabledAction = true;
		}

		/// <summary>
		/// Shows the old star count, plays the star animation, and after 0.5 s shows the new count.
		/// </summary>
		private IEnumerator ShowGetStarEpisodeAnimation(UIEpisodeItem UIEpisode, int oldTotalCollectedAchievemnt, int newTotalCollectedAchievement)
		{
			_episodeWorldManager.SetEpisodeStarView(UIEpisode, true, oldTotalCollectedAchievemnt);
			UIEpisode.ShowStarAnimation();
			yield return new WaitForSeconds(0.5f);
			_episodeWorldManager.SetEpisodeStarView(UIEpisode, true, newTotalCollectedAchievement);
		}

		/// <summary>
		/// Removes all three handlers first, because each load adds them again with
		/// Delegate.Combine. After a cancel, nothing else runs.
		/// </summary>
		private void OnLoadSeasonAssetBundleCompleted()
		{
			Singleton<ContentDataManager>.Instance.OnLoadSeasonAssetBundleCompleted -= OnLoadSeasonAssetBundleCompleted;
			Singleton<ContentDataManager>.Instance.OnLoadSeasonAssetBundleFailed -= OnLoadSeasonAssetBundleFailed;
			Singleton<ContentDataManager>.Instance.OnLoadSeasonAssetBundleProgressUpdated -= OnProgressUpdate;

			if (!_ignoreResultRequest)
			{
				_totalCompleteTask += 1f;
				OnProgressUpdate(0f);

				// From Main the season popup opens. From None the saved season's world loads and
				// the episode screen opens directly.
				if (_fromMenu == Menu.Main)
				{
					Singleton<UIDownloadContent>.Instance.Close();
					Singleton<UIGeneral>.Instance.Loading.CloseLoadingPanel();
					ShowSelectSeason();
				}
				else if (_fromMenu == Menu.None)
				{
					_episodeWorldManager.LoadWorld(Singleton<GameData>.Instance.TempProgress.SeasonData);
					ChangeScreen(Menu.None, Menu.Episode);
					if (Singleton<GameData>.Instance.ShowReviewOnLoad)
					{
						Singleton<GameData>.Instance.ShowReviewOnLoad = false;
						ShowAskReview(_UILoginHolder);
					}
				}
				else if (_fromMenu == Menu.TitleFirstTimePlay)
				{
					LoadFirstEpisode();
				}
				else if (_fromMenu == Menu.TitleContinueLastEpisode)
				{
					// Continuing looks up the episode by its saved scene name. A missing episode
					// or arc, missing progress or a locked arc gives up through
					// LoadLastEpisodeFailed. Otherwise it fills TempProgress and loads the episode
					// as a single-task download.
					Singleton<GameData>.Instance.TempProgress.EpisodeData = null;
					string lastSceneLoaded = PlayerPrefs.GetString("LastSceneLoaded");
					EpisodeData episode = Singleton<ContentDataManager>.Instance.GetEpisodeBySceneName(lastSceneLoaded);
					if (episode == null)
					{
						LoadLastEpisodeFailed();
					}
					else
					{
						ArcData arc = Singleton<ContentDataManager>.Instance.GetArcOf(episode.EpisodeId);
						PlayerProgress.ArcProgress arcProgress = arc != null ? Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.GetArcProgress(arc.MongoId) : null;
						if (arc == null || arcProgress == null || arcProgress.IsLock)
						{
							LoadLastEpisodeFailed();
						}
						else
						{
							_totalCompleteTask = 0;
							_totalTask = 1;
							Singleton<GameData>.Instance.TempProgress.EpisodeData = episode;
							Singleton<GameData>.Instance.TempProgress.ArcData = arc;
							Singleton<GameData>.Instance.TempProgress.SeasonData = Singleton<ContentDataManager>.Instance.GetSeasonOfArc(Singleton<GameData>.Instance.TempProgress.ArcData.MongoId);
							Singleton<GameData>.Instance.TempProgress.ArcProgress = Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.GetArcProgress(Singleton<GameData>.Instance.TempProgress.ArcData.MongoId);
							Singleton<GameData>.Instance.TempProgress.EpisodeProgress = Singleton<GameData>.Instance.TempProgress.ArcProgress.GetEpisodeProgress(Singleton<GameData>.Instance.TempProgress.EpisodeData.EpisodeId);
							DoLoadLastEpisode(Singleton<GameData>.Instance.TempProgress.EpisodeData, lastSceneLoaded);
						}
					}
				}
				else if (_fromMenu == Menu.GetKado)
				{
					Singleton<UIDownloadContent>.Instance.Close();
					ChangeScreen(Menu.Title, Menu.Main);
				}
			}
		}

		/// <summary>
		/// Removes the same three handlers as the success path. Unless a cancel happened, it opens
		/// the connection popup with false, not the true that OnLoadAssetBundleFail passes.
		/// </summary>
		private void OnLoadSeasonAssetBundleFailed()
		{
			Singleton<ContentDataManager>.Instance.OnLoadSeasonAssetBundleCompleted -= OnLoadSeasonAssetBundleCompleted;
			Singleton<ContentDataManager>.Instance.OnLoadSeasonAssetBundleProgressUpdated -= OnProgressUpdate;
			Singleton<ContentDataManager>.Instance.OnLoadSeasonAssetBundleFailed -= OnLoadSeasonAssetBundleFailed;
			if (!_ignoreResultRequest)
			{
				Singleton<UIDownloadContent>.Instance.Close();
				Singleton<UIGeneral>.Instance.Connection.Open(false);
			}
		}

		/// <summary>
		/// Deletes the saved-progress keys, so Play stops trying to continue, and moves from the
		/// title to the main menu.
		/// </summary>
		private void LoadLastEpisodeFailed()
		{
			Singleton<UIDownloadContent>.Instance.Close();
			PlayerPrefs.DeleteKey("InProgress");
			PlayerPrefs.DeleteKey("LastSceneLoaded");
			PlayerPrefs.Save();
			ChangeScreen(Menu.Title, Menu.Main);
		}

#region Mini Game
		/// <summary>
		/// After a cancel, nothing runs. Otherwise it closes both panels and opens mini games with
		/// the transition that matches _fromMenu.
		/// </summary>
		private void OnLoadMiniGamesCompleted()
        {
			if (!_ignoreResultRequest)
			{
				Singleton<UIGeneral>.Instance.Loading.CloseLoadingPanel();
				Singleton<UIDownloadContent>.Instance.Close();

				if (_fromMenu == Menu.Main)
				{
					ChangeScreen(Menu.Main, Menu.MiniGame);
				}
				else if (_fromMenu == Menu.None)
				{
					ChangeScreen(Menu.None, Menu.MiniGame);
				}
			}
		}
		
		/// <summary>
		/// Removes these handlers from ContentDataManager, then opens the connection popup unless a
		/// cancel happened.
		/// </summary>
		private void OnLoadMiniGamesFail()
		{
			ContentDataManager contentDataManager = Singleton<ContentDataManager>.Instance;
			contentDataManager.OnLoadArcsCompleted = (UnityEngine.Events.UnityAction)Delegate.Remove(contentDataManager.OnLoadArcsCompleted, new UnityEngine.Events.UnityAction(OnLoadMiniGamesCompleted));
			contentDataManager = Singleton<ContentDataManager>.Instance;
			contentDataManager.OnLoadArcsProgressUpdated = (UnityEngine.Events.UnityAction<float>)Delegate.Remove(contentDataManager.OnLoadArcsProgressUpdated, new UnityEngine.Events.UnityAction<float>(OnProgressUpdate));
			contentDataManager = Singleton<ContentDataManager>.Instance;
			contentDataManager.OnLoadArcsFailed = (UnityEngine.Events.UnityAction)Delegate.Remove(contentDataManager.OnLoadArcsFailed, new UnityEngine.Events.UnityAction(OnLoadMiniGamesFail));
			if (!_ignoreResultRequest)
			{
				Singleton<UIGeneral>.Instance.Connection.Open(false);
			}
		}

#endregion

		/// <summary>
		/// Loads the prefab from Resources on every call and instantiates a new copy. Parenting
		/// with worldPositionStays false keeps the prefab's local layout. The button actions are
		/// set before Init and Open.
		/// </summary>
		public static UILoginIOS ShowLoginIOS(Transform parent, UnityEngine.Events.UnityAction LanjutAction, UnityEngine.Events.UnityAction RegisterAction)
		{
			UILoginIOS UI = Resources.Load<UILoginIOS>("UI/UI Login IOS");
            UI = Instantiate(UI);
			UI.transform.SetParent(parent, false);
			UI.SetLanjutButtonAction(LanjutAction);
			UI.SetRegiterButtonAction(RegisterAction);
			UI.Init();
			UI.Open();

			return UI;
		}

		/// <summary>
		/// Same pattern as ShowLoginIOS: a new instance is loaded from Resources and opened under
		/// the given parent.
		/// </summary>
		public static UIRegister ShowRegister(Transform parent, UnityEngine.Events.UnityAction RegisterAction)
		{
			UIRegister UI = Resources.Load<UIRegister>("UI/UI Register");
			UI = Instantiate(UI);
			UI.SetRegisterBtnAction(RegisterAction);
			UI.transform.SetParent(parent, false);
			UI.Init();
			UI.Open();

			return UI;
		}

		/// <summary>
		/// OnClosed is set after Init and before Open. OnInputPasswordClosed uses it to return to
		/// the email step.
		/// </summary>
		public static UIInputPassword ShowInputPasswordPopup(Transform parent, UnityEngine.Events.UnityAction LoginAction, UnityEngine.Events.UnityAction LupaPasswordAction, UnityEngine.Events.UnityAction OnClosed)
		{
			UIInputPassword UI = Resources.Load<UIInputPassword>("UI/UI Input Password");
			UI = Instantiate(UI);
			UI.SetLanjutButtonAction(LoginAction);
			UI.SetLupaPasswordButtonAction(LupaPasswordAction);
			UI.transform.SetParent(parent, false);
			UI.Init();
			UI.OnClosed = OnClosed;
			UI.Open();

			return UI;
		}

		public static UIForgotPassword ShowForgotPasswordPopup(Transform parent, UnityEngine.Events.UnityAction ConfirmAction)
		{
			UIForgotPassword UI = Resources.Load<UIForgotPassword>("UI/UI Forgot Password");
			UI = Instantiate(UI);
			UI.SetConfirmBtnAction(ConfirmAction);
			UI.transform.SetParent(parent, false);
			UI.Init();
			UI.Open();

			return UI;
		}

		/// <summary>
		/// Returns null without showing anything once ReviewStatus is 1. The callers here ignore
		/// the return value.
		/// </summary>
		public static UIAskReview ShowAskReview(Transform parent)
		{
			if (Singleton<GameData>.Instance.ReviewStatus == 1) return null;
			UIAskReview UI = Resources.Load<UIAskReview>("UI/UI Ask Review");
			UI = Instantiate(UI);
			UI.transform.SetParent(parent, false);
			UI.Init();
			UI.Open();

			return UI;
		}

		public static UIEmailFeedback ShowEmailForm(Transform parent)
		{
			UIEmailFeedback UI = Resources.Load<UIEmailFeedback>("UI/UI Email Feedback");
			UI = Instantiate(UI);
			UI.transform.SetParent(parent, false);
			UI.Init();
			UI.Open();

			return UI;
		}

		/// <summary>
		/// A new gate opens on every call. Callers assign OnCorrectAnswer on the returned instance.
		/// </summary>
		public static UIParentalGate ShowParentalGate(Transform parent)
		{
			UIParentalGate UI = Resources.Load<UIParentalGate>("UI/UI Parental Gate");
			UI = Instantiate(UI);
			UI.transform.SetParent(parent, false);
			UI.Init();
			UI.Open();

			return UI;
		}

		/// <summary>
		/// Unlike the static helpers, this always parents to this instance's login holder.
		/// </summary>
		public UIContactUs ShowContactSelection(){
			UIContactUs UI = Resources.Load<UIContactUs>("UI/UI Contact Us");
			UI = Instantiate(UI);
			UI.transform.SetParent(_UILoginHolder, false);
			UI.Init();
			UI.Open();

			return UI;
		}

		/// <summary>
		/// bypass is passed straight to UIPurchasing.Open.
		/// </summary>
		public static UIPurchasing ShowPurchaseWindow(Transform parent, bool bypass = false)
		{
			UIPurchasing UI = Resources.Load<UIPurchasing>("UI/UI Purchasing");
			UI = Instantiate(UI);
			UI.transform.SetParent(parent, false);
			UI.Init();
			UI.Open(bypass);

			return UI;
		}

		/// <summary>
		/// A new window opens with bypass true. An existing one is reopened with Open's default
		/// argument.
		/// </summary>
		public void OpenPurchasePanel()
		{
			if (_UIPurchasing == null)
			{
				_UIPurchasing = ShowPurchaseWindow(_UILoginHolder, true);
			}
			else
			{
				_UIPurchasing.Open();
			}
		}

		
		public void OpenChangeNamePanel()
		{
			Singleton<AnalyticsManager>.Instance.CurrentPage("ChangeName");
			_UIInputName = ShowChangeNamePopup( _UILoginHolder, RequestNameChange, null);
		}

		public void OpenContactSelectPanel(){
			Singleton<AnalyticsManager>.Instance.CurrentPage("ChangeName");
			if(_UIContactUs == null){
				_UIContactUs = ShowContactSelection();
			} else {
				_UIContactUs.Open();
			}
		}

		public static UIInputName ShowChangeNamePopup( Transform parent, UnityEngine.Events.UnityAction ChangeNameAction, UnityEngine.Events.UnityAction OnClosed)
		{
			UIInputName UI = Resources.Load<UIInputName>("UI/UI Change Name");
			UI = Instantiate(UI);
			UI.SetLanjutButtonAction(ChangeNameAction);
			UI.transform.SetParent(parent, false);
			UI.Init();
			UI.OnClosed = OnClosed;
			UI.Open();

			return UI;
		}
		
		/// <summary>
		/// Shows a wait popup and sends the playing child's new name from the name popup.
		/// OnNameChangeCompleted, passed to SendRequest, closes the wait popup.
		/// </summary>
		public void RequestNameChange()
		{
			ChangeChildNameRequest request = new ChangeChildNameRequest();
			request.OnChangeChildNameRequestComplete = delegate(ChangeChildNameActionResult result)
			{
				if(result.ErrorCode != 0){
					Singleton<UIErrorMessage>.Instance.Open("FAILED\nError : 2 "+result.ErrorCode);
				}
			};
			Singleton<UIDownloadContent>.Instance.Open("Tunggu sebentar ya...", false, false);
			request.SendRequest(Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.Id, _UIInputName.NewName, OnNameChangeCompleted);
		}
		
		/// <summary>
		/// On success it reloads child 0 and, after the info popup, loads the "SplashScreen" scene.
		/// Otherwise it shows the error code.
		/// </summary>
		private void OnNameChangeCompleted(ChangeChildNameActionResult result)
		{
			Singleton<UIDownloadContent>.Instance.Close();

			_UIInputName.Close();
			if(result.ErrorCode == 0){
				Singleton<PlayerDataManager>.Instance.LoadChild(0);
				UIUtility.ShowInfoPopup(_UILoginHolder, "Ganti nama anak berhasil, kembali ke main menu.", delegate{
					SceneManager.LoadScene("SplashScreen");
				});
			} else {
				Singleton<UIErrorMessage>.Instance.Open("Error: 2 "+result.ErrorCode);
			}
		}

		/// <summary>
		/// Reloads the season bundles and child 0 before checking the code. On success it queues
		/// the new seasons and runs the gift check. Any other code shows a popup on the UIParentApp
		/// found in the scene, so one must exist.
		/// </summary>
		private void OnUnlockedSeasonsCompleted(GetUnlockedSeasonListResult result)
		{
			Singleton<ContentDataManager>.Instance.LoadSeasonAssetBundle();
			Singleton<PlayerDataManager>.Instance.LoadChild(0);
			Singleton<UIDownloadContent>.Instance.Close();
			if(result.ErrorCode == 0){
				Singleton<PlayerDataManager>.Instance.Parent.AddUnlockSeasons(result.UnlockedSeasons);
				Singleton<MainMenuManager>.Instance.CheckUnlockedSeasonInfo();
			} else {
				UIUtility.ShowInfoPopup(FindObjectOfType<UIParentApp>().transform, "Pembelian tema berhasil: 2 "+result.ErrorCode, null);
			}
			Singleton<MainMenuManager>.Instance.EnabledAction = true;
		}

		/// <summary>
		/// Public entry that asks the server for the unlocked seasons. The reply is handled by
		/// OnUnlockedSeasonsCompleted.
		/// </summary>
		public void ForceReloadChild(){
			GetUnlockedSeasonListRequest request = new GetUnlockedSeasonListRequest();
			request.OnCompleted = OnUnlockedSeasonsCompleted;
			request.SendRequest();
		}
	}
}
