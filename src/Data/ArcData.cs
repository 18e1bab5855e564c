using GARRETRA.MarketingTool;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GARRETRA.Data
{
    /// <summary>
    /// A story arc (tema): its episodes in order.
    /// </summary>
    [Serializable]
    public class ArcData
    {
        [SerializeField] private string _id;
        [SerializeField] private string _mongoId;
        [SerializeField] private string _title;
        [SerializeField] private string _kode;
        [SerializeField] private bool _isSubscribed;
        [SerializeField] private List<EpisodeData> _episodes = new List<EpisodeData>();
        [SerializeField] private MarketingEvaluationData[] _evaluations = new MarketingEvaluationData[0];

        public string Id { get { return _id; } set { _id = value; } }

        /// <summary>
        /// The server's id of the arc; locks and progress are kept under it.
        /// </summary>
        public string MongoId { get { return _mongoId; } set { _mongoId = value; } }
        public string Title { get { return _title; } set { _title = value; } }

        /// <summary>
        /// The arc's number as shown, e.g. "01".
        /// </summary>
        public string Kode { get { return _kode; } set { _kode = value; } }
        public bool IsSubscribed { get { return _isSubscribed; } set { _isSubscribed = value; } }
        public List<EpisodeData> Episodes { get { return _episodes; } set { _episodes = value; } }
        public MarketingEvaluationData[] Evaluations { get { return _evaluations; } set { _evaluations = value; } }

        /// <summary>
        /// The arc's evaluation question of that id, or null when it has none.
        /// </summary>
        public MarketingEvaluationData GetEvaluation(string id)
        {
            return Array.Find(_evaluations, e => e.Id == id);
        }
    }
}
