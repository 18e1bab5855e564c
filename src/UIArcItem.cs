/*
 * Holds an arc's episode rows, taken lazily from the children of _episodeHolder. InitView collects
 * them on first use and hides rows beyond the number of episodes given.
 */
using UnityEngine;
using UnityEngine.Events;

namespace GARRETRA
{
    public class UIArcItem : MonoBehaviour
    {
        [SerializeField]
        private Transform
            _episodeHolder;

        private UIEpisodeItem[] _episodeItems;

        private void OnDestroy()
        {
            _episodeHolder = null;
            _episodeItems = null;
        }

        /// <summary>
        /// Fills the cache only once, so the row count is fixed at the first call and later child
        /// changes are not picked up.
        /// </summary>
        private void CheckEpisodeItems()
        {
            if (_episodeItems == null)
            {
                _episodeItems = new UIEpisodeItem[_episodeHolder.childCount];
                for (int i = 0; i < _episodeItems.Length; i++)
                {
                    _episodeItems[i] = _episodeHolder.GetChild(i).GetComponent<UIEpisodeItem>();
                }
            }
        }

        /// <summary>
        /// Rows at or past episodes.Length are hidden; for example, four rows and two episodes hide
        /// rows 2 and 3. Episodes beyond the row count get no row.
        /// </summary>
        public void InitView(Data.EpisodeData[] episodes, UnityAction<Data.EpisodeData> buttonAction)
        {
            CheckEpisodeItems();
            for (int i = 0; i < _episodeItems.Length; i++)
            {
                if (i < episodes.Length)
                {
                    Data.EpisodeData data = episodes[i];
                    UIEpisodeItem EpisodeItem = _episodeItems[i];
                }
                else
                {
                    _episodeItems[i].gameObject.SetActive(false);
                }
            }
        }

        public void UpdateView(Data.ArcData arc)
        {
            for (int i = 0; i < _episodeItems.Length; i++)
            {
                if (i < arc.Episodes.Count)
                {

                }
            }
        }
    }
}
