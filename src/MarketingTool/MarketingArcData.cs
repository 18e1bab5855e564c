using System;
using UnityEngine;

namespace GARRETRA.MarketingTool
{
    /// <summary>
    /// Marketing Arc Data
    /// </summary>
    [Serializable]
    public class MarketingArcData
    {
        #region serialized fields
        /// <summary>
        /// Arc identifier. Season data lists arcs by string id, so keep it unique across arcs.
        /// </summary>
        [SerializeField]
        private string _id;
        [SerializeField]
        private string _name;
        /// <summary>
        /// Free code string for the arc. Only stored and exposed here.
        /// </summary>
        [SerializeField]
        private string _kode;
        [SerializeField]
        private MarketingEpisodeData[] _episodes;
        [SerializeField]
        private MarketingEvaluationData[] _evaluations;
        #endregion

        #region public properties
        /// <summary>
        /// Getter and Setter of Id (for current editor usage only)
        /// </summary>
        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Getter and Setter of Name (for current editor usage only)
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Getter and Setter of Kode (for current editor usage only)
        /// </summary>
        public string Kode
        {
            get { return _kode; }
            set { _kode = value; }
        }

        /// <summary>
        /// Getter of Episodes (for current editor usage only)
        /// </summary>
        public MarketingEpisodeData[] Episodes
        {
            get { return _episodes; }
        }

        /// <summary>
        /// Getter of Evaluations (for current editor usage only)
        /// </summary>
        public MarketingEvaluationData[] Evaluations
        {
            get { return _evaluations; }
        }
        #endregion
    }
}
