using System;
using System.Collections.Generic;
using com.kleberswf.lib.core;
using GARRETRA.Data;

namespace GARRETRA
{
    /// <summary>
    /// A child's data and progress.
    /// </summary>
    [Serializable]
    public class PlayerProgress
    {
        /// <summary>
        /// Replays of one mini-game outside the stories, by its server id.
        /// </summary>
        [Serializable]
        public class MiniGameGrindingProgress
        {
            public string MongoId;
            public int GrindingCounter;

            /// <summary>
            /// Stars gathered by replays, up to Constants.MaxMiniGameGrindingStar.
            /// </summary>
            public int GrindingStar;

            /// <summary>
            /// The star picture the menu shows: one for each star gathered.
            /// </summary>
            public int StarState { get { return Math.Min(GrindingStar, Constants.MaxMiniGameGrindingStar); } }
        }

        /// <summary>
        /// Whether the episode's comic is open to read, and whether it has been found.
        /// </summary>
        [Serializable]
        public class ComicProgress
        {
            public bool IsLock = true;
            public bool IsFound;
        }

        /// <summary>
        /// A mini-game played inside an episode and the stars it got there.
        /// </summary>
        [Serializable]
        public class MiniGameProgress
        {
            public string MongoId;
            public int EpisodeStar;
        }

        /// <summary>
        /// The parent's real-life quest for an episode and how far the child is.
        /// </summary>
        [Serializable]
        public class RealLifeQuestProgress
        {
            public enum RealLifeQuestStatus
            {
                NotStarted,
                Started,
                Completed
            }

            public string Id;
            public string ArcId;
            public string EpisodeId;
            public string Task;
            public RealLifeQuestStatus Status;
        }

        [Serializable]
        public class EpisodeProgress
        {
            public string Id;
            public ComicProgress Comic = new ComicProgress();
            public bool IsLock = true;
            public bool BookTrophyCompleted;
            public bool AdditionalTrophyCompleted;
            public MiniGameProgress[] MiniGames = new MiniGameProgress[0];
            public RealLifeQuestProgress RealLifeQuest;

            /// <summary>
            /// Trophies earned: the book, the extra trophy and a star for each mini-game star.
            /// </summary>
            public int TotalCollectedAchievement
            {
                get
                {
                    int total = (BookTrophyCompleted ? 1 : 0) + (AdditionalTrophyCompleted ? 1 : 0);
                    foreach (MiniGameProgress miniGame in MiniGames)
                        total += miniGame.EpisodeStar;
                    return total;
                }
            }

            public void Unlock()
            {
                IsLock = false;
            }

            /// <summary>
            /// Status as the server sends it: 0 not started, 1 started, 2 completed.
            /// </summary>
            public void SetRealLifeProgress(string id, string arcId, string episodeId, string task, int status)
            {
                RealLifeQuest = new RealLifeQuestProgress { Id = id, ArcId = arcId, EpisodeId = episodeId, Task = task, Status = (RealLifeQuestProgress.RealLifeQuestStatus)status };
            }
        }

        /// <summary>
        /// A child's progress in one arc: its lock and its episodes by server id.
        /// </summary>
        [Serializable]
        public class ArcProgress
        {
            public string MongoId;
            public bool IsLock = true;
            public bool IsPlayed;
            public List<string> EpisodeIds = new List<string>();
            public Dictionary<string, EpisodeProgress> EpisodesDict = new Dictionary<string, EpisodeProgress>();

            public void SetLock(bool isLock)
            {
                IsLock = isLock;
            }

            public void Unlock()
            {
                IsLock = false;
            }

            public void MarkPlayed()
            {
                IsPlayed = true;
            }

            /// <summary>
            /// Whether each evaluation question of the arc was answered right, by its id.
            /// </summary>
            public Dictionary<string, bool> EvaluationAnswers = new Dictionary<string, bool>();

            public void AddEvaluationAnswer(string evaluationId, bool answerRight)
            {
                EvaluationAnswers[evaluationId] = answerRight;
            }

            public EpisodeProgress GetEpisodeProgress(string episodeId)
            {
                EpisodeProgress progress;
                return episodeId != null && EpisodesDict.TryGetValue(episodeId, out progress) ? progress : null;
            }

            public EpisodeProgress GetEpisodeProgress(int index)
            {
                return index >= 0 && index < EpisodeIds.Count ? EpisodesDict[EpisodeIds[index]] : null;
            }

            /// <summary>
            /// Progress for the arc's episodes and each one's mini-games, the first episode open.
            /// </summary>
            public static ArcProgress Create(ArcData arc)
            {
                var progress = new ArcProgress { MongoId = arc.MongoId };
                foreach (EpisodeData episode in arc.Episodes)
                {
                    progress.EpisodeIds.Add(episode.EpisodeId);
                    progress.EpisodesDict[episode.EpisodeId] = new EpisodeProgress { Id = episode.EpisodeId, IsLock = progress.EpisodeIds.Count > 1,
                        MiniGames = episode.MiniGames.ConvertAll(m => new MiniGameProgress { MongoId = m.MongoId }).ToArray() };
                }
                return progress;
            }
        }

        public string Id;
        public string Name;
        public int EnergiKebaikan;

        /// <summary>
        /// Start and length of the real-life quests the parent has set and the child has not seen;
        /// -1 when there are none.
        /// </summary>
        public int UnreadRealLifeQuestStartIndex = -1;
        public int UnreadRealLifeQuestLength = -1;
        public Queue<string> UnreadCompletedRealLifeQuestList = new Queue<string>();

        /// <summary>
        /// When the next new arc may be started; one arc a day unless the lock is turned off.
        /// </summary>
        public DateTime NextArcDate;
        public bool EpisodeDateLockingSystem = true;

        public List<ParentNewsData> ParentNews = new List<ParentNewsData>();
        public int TotalNewMessages;

        private readonly List<MiniGameGrindingProgress> _miniGameGrindingProgresses = new List<MiniGameGrindingProgress>();
        private readonly List<ArcProgress> _arcProgresses = new List<ArcProgress>();

        /// <summary>
        /// The progress of the mini-game, made on its first replay.
        /// </summary>
        public MiniGameGrindingProgress GetMiniGameGrindingProgress(string mongoId)
        {
            MiniGameGrindingProgress progress = _miniGameGrindingProgresses.Find(p => p.MongoId == mongoId);
            if (progress == null)
            {
                progress = new MiniGameGrindingProgress { MongoId = mongoId };
                _miniGameGrindingProgresses.Add(progress);
            }
            return progress;
        }

        /// <summary>
        /// The progress of an arc of the loaded content, made locked on first use; null for an arc
        /// the content does not hold.
        /// </summary>
        public ArcProgress GetArcProgress(string mongoId)
        {
            ArcProgress progress = _arcProgresses.Find(p => p.MongoId == mongoId);
            if (progress == null)
            {
                ArcData arc = Singleton<ContentDataManager>.Instance.Arcs.Find(a => a.MongoId == mongoId);
                if (arc == null)
                    return null;
                progress = ArcProgress.Create(arc);
                _arcProgresses.Add(progress);
            }
            return progress;
        }

        /// <summary>
        /// The progress of the content's arc at that place in the list.
        /// </summary>
        public ArcProgress GetArcProgress(int index)
        {
            return GetArcDataOnIndex(index);
        }

        public ArcProgress GetArcDataOnIndex(int index)
        {
            List<ArcData> arcs = Singleton<ContentDataManager>.Instance.Arcs;
            return index >= 0 && index < arcs.Count ? GetArcProgress(arcs[index].MongoId) : null;
        }

        public void UpdateNextArcDate(DateTime nextArcDate)
        {
            NextArcDate = nextArcDate;
        }

        public void TurnOffEpisodeDateLockingSystem()
        {
            EpisodeDateLockingSystem = false;
        }

        public void UpdateParentNews(int totalNewMessages)
        {
            TotalNewMessages = totalNewMessages;
        }

        public void UpdateParentNews(ParentNewsData[] parentNews, int totalNewMessages)
        {
            ParentNews = new List<ParentNewsData>(parentNews);
            TotalNewMessages = totalNewMessages;
        }

        public void DeleteParentNews(ParentNewsData parentNews)
        {
            ParentNews.Remove(parentNews);
        }
    }

    /// <summary>
    /// The account holder and the child playing now.
    /// </summary>
    [Serializable]
    public class ParentData
    {
        public string Id;
        public bool IsVip;
        public PlayerProgress PlayingChild;
        public List<PlayerProgress> Childs = new List<PlayerProgress>();

        /// <summary>
        /// Seasons unlocked (bought or redeemed) that the gift box has not shown yet.
        /// </summary>
        public Queue<string> UnlockedSeasons = new Queue<string>();

        public void AddUnlockSeasons(string[] seasons)
        {
            foreach (string season in seasons)
                UnlockedSeasons.Enqueue(season);
        }
    }
}
