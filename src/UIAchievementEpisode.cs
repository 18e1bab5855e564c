/*
 * Fills and toggles an episode achievement popup. Open writes the episode and arc labels, binds
 * the play action and builds the trophy row from the episode definition and the player's progress.
 * It then opens the PopupAnimator on the same object. Open and Close do nothing when the popup is
 * already in the requested state. Trophy views receive the caller's actions, so the caller decides
 * what each trophy tap does.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using GARRETRA.Utility;
using GARRETRA.Data;

namespace GARRETRA
{
    public class UIAchievementEpisode : MonoBehaviour
    {
        [SerializeField] private Text _title = null;
        [SerializeField] private Text _arcTitle = null;
        [SerializeField] private Text _arcNumber = null;
        [SerializeField] private UIAchievementRealLifeQuestTrophy _realLifeQuest = null;
        [SerializeField] private UIAchievementTrophy _bookTrophy = null;
        /// <summary>
        /// Fixed set of slots; InitTrophyView shows one per mini-game in the progress and hides the
        /// rest.
        /// </summary>
        [SerializeField] private UIAchievementMiniGameTrophy[] _miniGameTophies = null;
        [SerializeField] private UIAchievementTrophy _additionalTrophy = null;
        [SerializeField] private Sprite _quizTrophyIcon = null, _triviaTrophyIcon = null, _toyBoxTrophyIcon = null;
        [SerializeField] private Button _playButton = null;

        private PopupAnimator _panel;
        public bool IsOpen { get => _panel.IsOpen; }

        private void Awake()
        {
            // Closed in Awake so the popup starts hidden. IsOpen and the methods below rely on
            // this component being present.
            _panel = GetComponent<PopupAnimator>();
            _panel.Close();
        }

        private void OnDestroy()
        {
            _title = null;
            _arcTitle = null;
            _arcNumber = null;
            _realLifeQuest = null;
            _bookTrophy = null;
            _miniGameTophies = null;
            _additionalTrophy = null;
            _quizTrophyIcon = null;
            _triviaTrophyIcon = null;
            _toyBoxTrophyIcon = null;
            _playButton = null;
            _panel = null;
        }

        public void Open(ArcData arc, EpisodeData data, PlayerProgress.EpisodeProgress progress, bool enabledActivatingRealLife,
            UnityAction BookTrophyAction, UnityAction AdditionalTrophyAction, UnityAction RealLifeAction, UnityAction PlayAction)
        {
            // Refilling while open is skipped, so a second Open call cannot swap the contents of a
            // visible popup.
            if (_panel.IsOpen)
            {
                return;
            }
            // Builds the episode number, a dot and the upper-cased title: 3 and "Forest Walk" give
            // "3. FOREST WALK".
            _title.text = string.Format("{0}. {1}", data.EpisodeNumber, data.Title.ToUpper());
            _arcTitle.text = arc.Title;
            _arcNumber.text = arc.Kode;

            UIUtility.SetButtonAction(_playButton, PlayAction);
            InitTrophyView(data, progress, enabledActivatingRealLife, BookTrophyAction, AdditionalTrophyAction, RealLifeAction);

            _panel.Open();
        }

        public void Close()
        {
            if (!_panel.IsOpen)
            {
                return;
            }

            _panel.Close();
        }

        void InitBackgroundColor(Color color)
        {
            this.gameObject.GetComponent<Image>().color = color;
        }

        public void InitTrophyView(EpisodeData data, PlayerProgress.EpisodeProgress dataProgress, bool enabledActivatingRealLife,
            UnityAction BookTrophyAction, UnityAction AdditionalTrophyAction, UnityAction RealLifeQuestAction)
        {
            InitRealLifeTrophyView(dataProgress.RealLifeQuest, enabledActivatingRealLife, RealLifeQuestAction);
            _bookTrophy.InitView(dataProgress.BookTrophyCompleted, BookTrophyAction);
            // Slots follow the progress array, not the episode's mini-game list. With 4 slots and
            // 2 progress entries, slots 0 and 1 show and slots 2 and 3 hide. A progress entry
            // whose id is not found in the episode data shows as "N/A" with its stars.
            for (int iM = 0; iM < _miniGameTophies.Length; iM++)
            {
                if (iM < dataProgress.MiniGames.Length)
                {
                    MiniGameData miniGame = data.GetMiniGame(dataProgress.MiniGames[iM].MongoId);
                    if (miniGame != null)
                    {
                        _miniGameTophies[iM].InitView(miniGame.Title, dataProgress.MiniGames[iM].EpisodeStar);
                    }
                    else
                    {
                        _miniGameTophies[iM].InitView("N/A", dataProgress.MiniGames[iM].EpisodeStar);
                    }

                    _miniGameTophies[iM].gameObject.SetActive(true);
                }
                else
                {
                    _miniGameTophies[iM].gameObject.SetActive(false);
                }
            }

            // The icon is chosen by the episode's additional trophy type: toy box, trivia or quiz.
            // Any other type hides the slot, and completion comes from the progress.
            if (data.AdditionalTrophyType == TrophyType.ToyBox)
            {
                _additionalTrophy.InitView(_toyBoxTrophyIcon, dataProgress.AdditionalTrophyCompleted, AdditionalTrophyAction);
                _additionalTrophy.gameObject.SetActive(true);
            }
            else if (data.AdditionalTrophyType == TrophyType.Trivia)
            {
                _additionalTrophy.InitView(_triviaTrophyIcon, dataProgress.AdditionalTrophyCompleted, AdditionalTrophyAction);
                _additionalTrophy.gameObject.SetActive(true);
            }
            else if (data.AdditionalTrophyType == TrophyType.Quiz)
            {
                _additionalTrophy.InitView(_quizTrophyIcon, dataProgress.AdditionalTrophyCompleted, AdditionalTrophyAction);
                _additionalTrophy.gameObject.SetActive(true);
            }
            else
            {
                _additionalTrophy.gameObject.SetActive(false);
            }
        }

        public void InitRealLifeTrophyView(PlayerProgress.RealLifeQuestProgress dataProgress, bool enabledActivatingRealLife, UnityAction RealLifeQuestAction)
        {
            // A null progress passes false for both the first and second flags; the second flag is
            // true only when the status is Completed.
            _realLifeQuest.InitView(dataProgress != null,
                dataProgress != null && dataProgress.Status == PlayerProgress.RealLifeQuestProgress.RealLifeQuestStatus.Completed,
                enabledActivatingRealLife,
                RealLifeQuestAction);
        }
    }
}
