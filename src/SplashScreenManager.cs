/*
 * Drives the splash screen. Awake wires the update and quit buttons, touches the singletons it
 * depends on and wipes saved preferences once per install. Start asks the VersionManager to check
 * the app version and sets the resolution from device memory. The check's result arrives in
 * OnVersionChecked, which loads the main menu, shows the update or maintenance panel, or opens the
 * connection popup, whose retry reruns the check.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using com.kleberswf.lib.core;

namespace GARRETRA
{
    public class SplashScreenManager : MonoBehaviour
    {
        [SerializeField] private GameObject _outDatedPanel;

        [SerializeField] private GameObject _maintenancePanel;
        [SerializeField] private Button _updateBtn;
        [SerializeField] private Button _forceExitBtn;
        [SerializeField] private Text _maintenanceMessage;

        private VersionManager _versionManager;

        void Awake()
        {
            // Requires a StandaloneInputModule in the scene; forcing it active keeps UI input
            // processed.
            StandaloneInputModule inputmodule = FindObjectOfType<StandaloneInputModule>();
            inputmodule.forceModuleActive = true;

            _outDatedPanel.SetActive(false);
            _maintenancePanel.SetActive(false);
            _updateBtn.onClick.AddListener(() => { UpdateApp(); });
            _forceExitBtn.onClick.AddListener(() => { Application.Quit(); });

            Application.targetFrameRate = 30;

            _versionManager = GetComponent<VersionManager>();
            Singleton<LoginManager>.Instance.Touch();

            GetVersion();

            // When the ResetData marker is missing, every saved preference is deleted except
            // GuestMode and ReviewStatus, which are carried over with defaults 1 and 0. The marker
            // is then written so later launches skip this block.
            if (!PlayerPrefs.HasKey("ResetData"))
            {
                int guestMode = 1;
                int reviewStatus = 0;

                if (PlayerPrefs.HasKey("GuestMode"))
                {
                    guestMode = PlayerPrefs.GetInt("GuestMode");
                }
                
                if (PlayerPrefs.HasKey("ReviewStatus"))
                {
                    reviewStatus = PlayerPrefs.GetInt("ReviewStatus");
                }

                PlayerPrefs.DeleteAll();
                PlayerPrefs.SetInt("ResetData", 1);
                PlayerPrefs.SetInt("GuestMode", guestMode);
                PlayerPrefs.SetInt("ReviewStatus", reviewStatus);
                PlayerPrefs.Save();
            }

            Singleton<GameData>.Instance.Touch();
        }

        void Start()
        {
            Singleton<AnalyticsManager>.Instance.CurrentPage("SplashScreen");
            // Assigned before the first check starts so that its result is not missed.
            _versionManager.OnVersionChecked = OnVersionChecked;

            Singleton<UIGeneral>.Instance.Connection.OnRetry = () =>
            {
                StartCoroutine(_versionManager.CheckVersion());
            };

            StartCoroutine(_versionManager.CheckVersion());
            SetResolution();

            Reporter[] reporters = FindObjectsOfType<Reporter>();
            if (reporters != null)
            {
                foreach (var rep in reporters)
                {
                    Destroy(rep.gameObject);
                }
            }

            // Runs only when the AutoDialog key is absent: it stores 0 and turns
            // GameData.AutoDialog on, and afterwards this block is skipped.
            if (!PlayerPrefs.HasKey("AutoDialog"))
            {
                PlayerPrefs.SetInt("AutoDialog", 0);
                PlayerPrefs.Save();
                Singleton<GameData>.Instance.AutoDialog = true;
            }
        }

        /// <summary>
        /// Takes the fifth space-separated token of the OS string and parses its second
        /// hyphen-separated part, so a token like a-25 gives 25. Background episode download is on
        /// only above 21. Fewer than five tokens, or any parse failure, leaves it on.
        /// </summary>
        void GetVersion()
        {
            try
            {
                string deviceVersion = SystemInfo.operatingSystem;

                string[] deviceVersionString = deviceVersion.Split(' ');
                Debug.LogFormat("Operating system version string : {0}", deviceVersion);
                if (deviceVersionString.Length > 4)
                {
                    string[] versionString = deviceVersionString[4].Split('-');
                    int operatingSystemVersion = int.Parse(versionString[1]);
                    Settings.ActiveDownloadBackgroundEpisode = (operatingSystemVersion > 21);
                    Debug.LogFormat("Operating system version : {0}", operatingSystemVersion);
                }
                else
                {
                    Settings.ActiveDownloadBackgroundEpisode = true;
                }
            }
            catch (System.Exception ex)
            {
                Debug.LogErrorFormat("Operating system version parse attempt has failed: {0}", ex.Message);
                Settings.ActiveDownloadBackgroundEpisode = true;
            }
        }

        /// <summary>
        /// Uses the high target width when system memory in MB exceeds Settings.TargetRAM,
        /// otherwise the low one, and keeps the current aspect ratio for the height.
        /// </summary>
        void SetResolution()
        {
            int memorySize = SystemInfo.systemMemorySize;

            Debug.LogFormat("Memory Size : {0}", memorySize);
            Debug.LogFormat("Current res : {0}, {1}", Screen.width, Screen.height);

            int width = (memorySize > Settings.TargetRAM) ? Settings.TargetWidth : Settings.LowTargetWidth;

            int height = CalculateTargetHeight(width);

            Debug.LogFormat("Changed res : {0}, {1}", width, height);

            Screen.SetResolution(width, height, true);
        }

        /// <summary>
        /// Truncates width times the height/width ratio, then rounds up to the next multiple of 4.
        /// Width 1000 on a 1280x720 screen gives 562, then 564; an exact multiple still gains 4, so
        /// 560 becomes 564.
        /// </summary>
        int CalculateTargetHeight(int targetWidth)
        {
            float ratio = (float)Screen.height / Screen.width;

            int targetHeight = (int)(targetWidth * ratio);

            targetHeight = targetHeight + 4 - (targetHeight % 4);

            return targetHeight;
        }

        /// <summary>
        /// Clears the retry callback so the connection popup stops reaching this object's version
        /// check.
        /// </summary>
        void OnDisable()
        {
            Singleton<UIGeneral>.Instance.Connection.OnRetry = null;
        }

        void OnDestroy()
        {
            _outDatedPanel = null;
            _updateBtn = null;
            _versionManager = null;
        }

        void UpdateApp()
        {
            Singleton<AudioManager>.Instance.PlaySFX("select");
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.storyapp");
            Application.Quit();
        }

        /// <summary>
        /// Sets every CanvasScaler's match to 0.78, which weights scaling toward height.
        /// </summary>
        public void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            Debug.LogWarning(scene.name);

            CanvasScaler[] canvasScalers = FindObjectsOfType<CanvasScaler>();
            foreach (var canvasScaler in canvasScalers)
            {
                canvasScaler.matchWidthOrHeight = 0.78f;
            }
        }

        void OnVersionChecked(VersionManager.VersionErrorType errorType)
        {
            int height = Screen.height;
            int width = Screen.width;
            float ratio = (float)width / height;

            // Screens wider than 2:1, such as 2340x1080 at about 2.17, get the canvas match change
            // for the current scene and for each scene loaded after it.
            if (ratio > 2)
            {
                SceneManager.sceneLoaded += OnSceneLoaded;
                OnSceneLoaded(SceneManager.GetActiveScene(), LoadSceneMode.Single);
            }


            // NeedUpdate shows the outdated panel. ConnectionError and any unlisted value open the
            // connection popup, whose retry reruns the check.
            switch (errorType)
            {
                case VersionManager.VersionErrorType.None:
                    Singleton<UIGeneral>.Instance.Loading.LoadScene("MainMenu", true);
                    _outDatedPanel.SetActive(false);
                    break;
                case VersionManager.VersionErrorType.NeedUpdate:
                    _outDatedPanel.SetActive(true);
                    break;
                case VersionManager.VersionErrorType.ConnectionError:
                    Singleton<UIGeneral>.Instance.Connection.Open(false);
                    break;
                case VersionManager.VersionErrorType.MaintenanceMode:
                    _maintenanceMessage.text = _versionManager.MaintenanceMessage;
                    _maintenancePanel.SetActive(true);
                    break;
                default:
                    Singleton<UIGeneral>.Instance.Connection.Open(false);
                    break;
            }
        }
    }
}
