/*
 * Polls the server for the playing child's parent news while syncing is on, keeps the unread-count
 * badge up to date, and opens an inbox panel with one item per news entry. Update sends a fetch at
 * once after StartSync and then each time the timer passes _syncDuration, with at most one fetch
 * in flight. The completion handler stores the news in player data and restarts the timer. Opening
 * the inbox stops polling and marks the news read, and closing it restarts polling. Item callbacks
 * either download an icon before showing the detail view or show that view directly, and a delete
 * updates player data, the list and the server together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LansaRen.PHPServerConn.HttpRequest.GARRETRA;
using LansaRen.PHPServerConn.HttpRequest.User;
using GARRETRA.Data;
using GARRETRA.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA
{
    // Manage the message inside parent corner
    public class ParentMessageManager : com.kleberswf.lib.core.Singleton<ParentMessageManager>
    {

        #region Prefab

        /// <summary>
        /// Inbox panel prefab; OpenUI makes one copy and keeps it in _UI.
        /// </summary>
        [SerializeField]
        private UIParentMessage _UIPrefab;

        /// <summary>
        /// Parent for the inbox panel and for every detail view.
        /// </summary>
        [SerializeField]
        private RectTransform _UIHolder;

        /// <summary>
        /// Unread badge: its child Text shows the count, and the badge is hidden when the count is
        /// zero.
        /// </summary>
        [SerializeField]
        private RectTransform _totalNewParentMessageHolder;

        [SerializeField]
        private Button _parentMessageButton;

        /// <summary>
        /// Index 0 is the item prefab for SEMANGAT news and index 1 is for every other type, so
        /// both entries must be set.
        /// </summary>
        [SerializeField, Header("Prefab")]
        private UIParentMessageItem[] _itemPrefabs;

        /// <summary>
        /// Detail-view prefab, instantiated for both kinds of news.
        /// </summary>
        [SerializeField]
        private UIParentMessageDetail _itemSemangat;

        /// <summary>
        /// Timer count that must be passed between polls after the first one.
        /// </summary>
        [SerializeField]
        private float _syncDuration = 600f;

        #endregion // Prefab

        #region Private

        /// <summary>
        /// Running icon download, kept so the download overlay's close callback can stop it.
        /// </summary>
        private IEnumerator DownloadCoroutine;

        private UIParentMessage _UI;

        /// <summary>
        /// Set while a fetch is in flight. Update will not start another fetch until the completion
        /// handler clears it.
        /// </summary>
        private GetParentNewsRequest _getParentNews;

        private SetParentNewsReadRequest _setParentNewsRead;

        private DeleteParentNewsRequest _deleteParentNews;

        private bool _sync;

        private Timer _timer;

        /// <summary>
        /// Stays false until the first fetch after StartSync is sent. While it is false, Update
        /// fetches without waiting for the timer.
        /// </summary>
        private bool _firstTimeSync;

        #endregion // Private

        #region Parent News Item

        /// <summary>
        /// Maps each news entry to its list item so DeleteMessage can find and destroy the right
        /// one. It is rebuilt on every spawn.
        /// </summary>
        private Dictionary<ParentNewsData, UIParentMessageItem> _UIItemsDict = new Dictionary<ParentNewsData, UIParentMessageItem>();

        #endregion

        #region MonoBehaviour

        protected override void Awake()
        {
            base.Awake();

            UIUtility.SetButtonAction(_parentMessageButton, OpenUI);
            // The Timer must sit on the same GameObject, because StartSync and the fetch path use
            // it without a null check.
            _timer = GetComponent<Timer>();
        }

        private void Update()
        {
            // Example with _syncDuration 600: StartSync leaves _firstTimeSync false, so the next
            // frame fetches. After the reply the timer restarts, and the next fetch waits until
            // Counter passes 600.
            if (_sync)
            {
                if (!_firstTimeSync || (_timer.Counter > _syncDuration))
                {
                    if (_getParentNews == null)
                    {
                        SendGetParentNews();
                    }
                }
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Drops references to prefabs, scene objects and request objects.
            _UIPrefab = null;
            _UIHolder = null;
            _totalNewParentMessageHolder = null;
            _parentMessageButton = null;
            _itemPrefabs = null;
            _itemSemangat = null;
            _UIItemsDict = null;
            DownloadCoroutine = null;
            _UI = null;
            _getParentNews = null;
            _setParentNewsRead = null;
            _deleteParentNews = null;
            _timer = null;
        }

        #endregion // MonoBehaviour

        #region Public

        [ContextMenu("Open UI")]
        public void OpenUI()
        {
            // Only one inbox panel is used at a time; while _UI holds a live panel, this call does
            // nothing.
            if (_UI != null)
            {
                return;
            }

            com.kleberswf.lib.core.Singleton<AnalyticsManager>.Instance.CurrentPage("Inbox");

            // The items are built before the panel so that Open can receive them.
            UIParentMessageItem[] items = SpawnParentMessageItems();

            _UI = Instantiate(_UIPrefab);
            _UI.transform.SetParent(_UIHolder, false);
            _UI.OnClosed = OnUIParentMessageClosed;
            _UI.OnOpened = OnUIParentMessageOpened;
            _UI.Init();
            _UI.Open(items);

            // Polling pauses while the inbox is shown. Closing it calls StartSync, which fetches
            // again on the next frame.
            StopSync();

            // Marks all news read on the server and clears the local count and the badge.
            SendSetParentNewsRead();
        }

        private void OnUIParentMessageOpened()
        {
            com.kleberswf.lib.core.Singleton<MainMenuManager>.Instance.HideMainMenu();
        }

        private void OnUIParentMessageClosed()
        {
            com.kleberswf.lib.core.Singleton<MainMenuManager>.Instance.ShowMainMenu();

            StartSync();
        }

        [ContextMenu("Start Sync")]
        public void StartSync()
        {
            // Repeated calls are ignored, so an active sync keeps its timer running.
            if (_sync)
            {
                return;
            }

            _sync = true;
            _timer.ResetTimer();
            _timer.StartCountUp();
            // Forces a fetch on the next Update without waiting for the timer.
            _firstTimeSync = false;
        }

        [ContextMenu("Stop Sync")]
        public void StopSync()
        {
            if (!_sync)
            {
                return;
            }

            // A fetch already in flight still completes; its handler sees _sync false and only
            // clears the request.
            _sync = false;
            _timer.StopTimer();
        }

        #endregion // Public

        #region Private

        private UIParentMessageItem[] SpawnParentMessageItems()
        {
            // Clearing first keeps entries from an earlier opening out of the map.
            _UIItemsDict.Clear();

            // One slot per stored news entry, in the same order. Example: news of types SEMANGAT,
            // other, SEMANGAT use prefabs 0, 1, 0.
            UIParentMessageItem[] items = new UIParentMessageItem[com.kleberswf.lib.core.Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.ParentNews.Count];
            for (int i = 0; i < items.Length; i++)
            {
                if (com.kleberswf.lib.core.Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.ParentNews[i].Type == ParentNewsType.SEMANGAT)
                {
                    UIParentMessageItem item = Instantiate(_itemPrefabs[0]);
                    item.Init(com.kleberswf.lib.core.Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.ParentNews[i], OpenSemangatMessage);
                    items[i] = item;

                    // Dictionary.Add throws if the same news object appears twice in the list.
                    _UIItemsDict.Add(com.kleberswf.lib.core.Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.ParentNews[i], item);
                }
                else
                {
                    UIParentMessageItem item = Instantiate(_itemPrefabs[1]);
                    item.Init(com.kleberswf.lib.core.Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.ParentNews[i], OpenMisiKhususMessage);
                    items[i] = item;

                    _UIItemsDict.Add(com.kleberswf.lib.core.Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.ParentNews[i], item);
                }
            }

            return items;
        }

        private void OpenSemangatMessage(ParentNewsData parentNews)
        {
            com.kleberswf.lib.core.Singleton<AnalyticsManager>.Instance.OpenSemangatMessage();

            // Shows the download overlay. If the overlay is closed before the download ends, the
            // handler below stops the coroutine.
            com.kleberswf.lib.core.Singleton<UIDownloadContent>.Instance.Open("Menyiapkan Konten", false, true);
            com.kleberswf.lib.core.Singleton<UIDownloadContent>.Instance.OnClosed = () =>
            {
                StopCoroutine(DownloadCoroutine);
                DownloadCoroutine = null;
            };

            // Width and height only set the size of the texture created before loading.
            DownloadCoroutine = DownloadIconUrl(parentNews, 150, 150);
            StartCoroutine(DownloadCoroutine);
        }

        private void OpenMisiKhususMessage(ParentNewsData parentNews)
        {
            // A special-mission message has no icon to download: it opens in the detail view at once.
            UIParentMessageDetail item = Instantiate(_itemSemangat);
            item.transform.SetParent(_UIHolder.transform, false);
            item.Init(parentNews, DeleteMessage);

            item.Open(parentNews);
        }

        private void DeleteMessage(ParentNewsData parentNews)
        {
            Debug.LogFormat("Delete message : {0}", parentNews.Id);

            com.kleberswf.lib.core.Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.DeleteParentNews(parentNews);

            // The news must have come through SpawnParentMessageItems; otherwise this lookup
            // throws KeyNotFoundException.
            UIParentMessageItem item = _UIItemsDict[parentNews];
            _UIItemsDict.Remove(parentNews);
            Destroy(item.gameObject);

            // A new request is made for each delete, and its result is not read here.
            _deleteParentNews = new DeleteParentNewsRequest();
            _deleteParentNews.SendRequest(com.kleberswf.lib.core.Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.Id, parentNews.Id);

            // Lets the inbox list adjust after its item is destroyed.
            _UI.SyncScroll();
        }

        private IEnumerator DownloadIconUrl(ParentNewsData parentNews, int width, int height)
        {
            WWW www = new WWW(parentNews.IconUrl);
            // Resumes once the download finishes, whether it succeeded or failed.
            yield return www;

            if (string.IsNullOrEmpty(www.error))
            {
                Texture2D texture = new Texture2D(width, height, TextureFormat.RGBA32, false);

                // LoadImageIntoTexture replaces the contents and resizes the texture to match the
                // image, so 150×150 is only a starting size.
                www.LoadImageIntoTexture(texture);
                parentNews.Icon = texture;
            }
            else
            {
                // On failure the detail view still opens, with whatever Icon the news already had.
                Debug.LogErrorFormat("Failed download icon : {0}", www.error);
            }

            // The close callback is removed first, so closing the overlay here does not stop the
            // coroutine that is running this line.
            com.kleberswf.lib.core.Singleton<UIDownloadContent>.Instance.OnClosed = null;
            com.kleberswf.lib.core.Singleton<UIDownloadContent>.Instance.Close();

            UIParentMessageDetail item = Instantiate(_itemSemangat);
            item.transform.SetParent(_UIHolder.transform, false);
            item.Init(parentNews, DeleteMessage);

            item.Open(parentNews);

            DownloadCoroutine = null;
        }

        private void SendGetParentNews()
        {
            // Marks the first fetch as done so later fetches wait for the timer. The timer is
            // stopped so the wait starts over only after the reply.
            if (!_firstTimeSync)
            {
                _firstTimeSync = true;
            }

            _timer.StopTimer();

            _getParentNews = new GetParentNewsRequest();
            _getParentNews.OnCompleted += OnGetParentNewsCompleted;
            _getParentNews.SendRequest(com.kleberswf.lib.core.Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.Id);
        }

        private void SendSetParentNewsRead()
        {
            // When the local unread count is already zero there is nothing to mark, so no request
            // is sent.
            if (com.kleberswf.lib.core.Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.TotalNewMessages == 0)
            {
                return;
            }

            _setParentNewsRead = new SetParentNewsReadRequest();
            _setParentNewsRead.SendRequest(com.kleberswf.lib.core.Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.Id);

            // The badge and the local count are cleared at once, without waiting for the server's
            // reply.
            _totalNewParentMessageHolder.gameObject.SetActive(false);
            com.kleberswf.lib.core.Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.UpdateParentNews(0);
        }

        private void OnGetParentNewsCompleted(ParentNewsResult result)
        {
            // A reply that arrives after StopSync is discarded, and the timer is left stopped.
            if (_sync)
            {
                // On a non-zero error code the stored news is kept, but the timer still restarts,
                // so the next try waits a full _syncDuration.
                if (result.ErrorCode == 0)
                {
                    ParentNewsData[] parentNews = new ParentNewsData[result.NewsList.Length];

                    for (int i = 0; i < parentNews.Length; i++)
                    {
                        // Each server entry is copied into a new ParentNewsData, in server order.
                        parentNews[i] = new ParentNewsData(result.NewsList[i].Id, result.NewsList[i].Type, result.NewsList[i].CreateDate, result.NewsList[i].Message, result.NewsList[i].IconURL);
                    }

                    com.kleberswf.lib.core.Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.UpdateParentNews(parentNews, result.TotalNewMessages);

                    if (com.kleberswf.lib.core.Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.TotalNewMessages > 0)
                    {
                        // The badge text is the plain count; for example, 3 unread messages make
                        // it read "3".
                        _totalNewParentMessageHolder.GetComponentInChildren<Text>(true).text = com.kleberswf.lib.core.Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.TotalNewMessages.ToString();
                        _totalNewParentMessageHolder.gameObject.SetActive(true);
                    }
                    else
                    {
                        _totalNewParentMessageHolder.gameObject.SetActive(false);
                    }
                }

                _getParentNews = null;
                _timer.ResetTimer();
                _timer.ResumeTimer();
            }
            else
            {
                _getParentNews = null;
            }
        }
        #endregion // Private
    }
}
