using System;
using System.Collections.Generic;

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
        }

        public string Id;
        public int EnergiKebaikan;

        private readonly List<MiniGameGrindingProgress> _miniGameGrindingProgresses = new List<MiniGameGrindingProgress>();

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
    }

    /// <summary>
    /// The account holder and the child playing now.
    /// </summary>
    [Serializable]
    public class ParentData
    {
        public PlayerProgress PlayingChild;
    }
}
