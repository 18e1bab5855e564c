using System;
using UnityEngine;

namespace GARRETRA.MarketingTool
{
    /// <summary>
    /// Marketing Season Data
    /// </summary>
    [Serializable]
    public class MarketingSeasonData
    {
        #region serialized fields
        /// <summary>
        /// Season identifier.
        /// </summary>
        [SerializeField]
        private string _id;
        [SerializeField]
        private string _name;
        /// <summary>
        /// Arc ids as strings, not arc objects. They are expected to match MarketingArcData.Id
        /// values.
        /// </summary>
        [SerializeField]
        private string[] _arcs;
        #endregion

        #region public properties
        /// <summary>
        /// Getter of Id  (for current editor usage only) 
        /// </summary>
        public string Id
        {
            get { return _id; }
        }

        /// <summary>
        /// Getter of Name  (for current editor usage only) 
        /// </summary>
        public string Name
        {
            get { return _name; }
        }
        
        /// <summary>
        /// Getter of Arcs  (for current editor usage only) 
        /// </summary>
        public string[] Arcs
        {
            get { return _arcs; }
        }
        #endregion
    }
}
