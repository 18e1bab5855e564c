/*
 * Fetches four banner textures into slots indexed by tab, then builds the announcement popup from
 * a prefab under the holder. The popup shows tab 0 first, and each tab button swaps in the texture
 * held in its slot. A per-child PlayerPrefs flag lets the popup skip itself and call onClosed
 * straight away. Init should run before the popup opens, or the banners are still null.
 */
using System.Collections;
using com.kleberswf.lib.core;
using UnityEngine;
using UnityEngine.Events;

namespace GARRETRA
{
    /// <summary>
    /// The announcement center: four tabs (announcement, hot promo, pendamping anak sholeh,
    /// update), each with its banner from the server. It opens after login unless the child
    /// asked not to see it again.
    /// </summary>
    public class AnnouncementCenterManager : Singleton<AnnouncementCenterManager>
    {
        /// <summary>
        /// The position of each URL fixes which tab shows it, because ShowTab reads _banners with
        /// the same index.
        /// </summary>
        private static readonly string[] BannerUrls = { Settings.PengumumanImageUrl, Settings.HotPromoImageUrl, Settings.PendampingAnakSholehImageUrl, Settings.UpdateImageUrl };

        [SerializeField] private UIAnnouncementCenterPopup _UIPrefab;
        [SerializeField] private RectTransform _holder;

        /// <summary>
        /// A slot stays null until its download succeeds, so a tab opened early shows no texture.
        /// </summary>
        private readonly Texture2D[] _banners = new Texture2D[BannerUrls.Length];
        private UIAnnouncementCenterPopup _UI;

        /// <summary>
        /// The key is built from the playing child's id, so this needs a playing child and each
        /// child keeps its own choice.
        /// </summary>
        private string ShowAgainKey { get { return PlayerPrefsKey.TampilkanPengumuman(Singleton<PlayerDataManager>.Instance.Parent.PlayingChild.Id); } }

        /// <summary>
        /// Downloads the banners for the child now playing.
        /// </summary>
        public void Init()
        {
            // Running downloads are stopped first, so calling Init again does not leave two
            // coroutines writing the same slot.
            StopAllCoroutines();
            for (int i = 0; i < BannerUrls.Length; i++)
                StartCoroutine(DownloadBanner(i));
        }

        private IEnumerator DownloadBanner(int index)
        {
            WWW www = new WWW(BannerUrls[index]);
            yield return www;
            // On an error the slot keeps its earlier texture, or null if it never had one.
            if (string.IsNullOrEmpty(www.error))
                _banners[index] = www.texture;
        }

        public void OpenUIAnnouncementCenterPopup(UnityAction onOpened, UnityAction onClosed)
        {
            // A key that was never saved reads as 1, so the popup shows until the child turns it
            // off.
            if (PlayerPrefs.GetInt(ShowAgainKey, 1) == 0)
            {
                if (onClosed != null)
                    onClosed();
                return;
            }

            _UI = Instantiate(_UIPrefab);
            _UI.transform.SetParent(_holder, false);
            _UI.OnOpened = onOpened;
            // The popup destroys itself before the caller's onClosed runs.
            _UI.OnClosed = delegate
            {
                Destroy(_UI.gameObject);
                if (onClosed != null)
                    onClosed();
            };
            _UI.Init();
            _UI.SetTabButtonActions(ShowTab);
            _UI.SetInitialToggleValue(false);
            _UI.SetTampilkanPopupAgainToggleAction(delegate (bool dontShowAgain)
            {
                // A checked "don't show again" toggle saves 0, so the check above skips the next
                // opening.
                PlayerPrefs.SetInt(ShowAgainKey, dontShowAgain ? 0 : 1);
                PlayerPrefs.Save();
            });
            ShowTab(0);
            _UI.Open();
        }

        private void ShowTab(int index)
        {
            _UI.SwitchAnnouncementButton(index);
            _UI.SetPengumumanImageTexture(_banners[index]);
        }
    }
}
