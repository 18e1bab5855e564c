using System;
using UnityEngine;
using GARRETRA.Data;

namespace GARRETRA.MarketingTool
{
    /// <summary>
    /// Encyclopedia entry referenced by episodes and indexed by Id in MarketingContentData.
    /// </summary>
    [Serializable]
    public class MarketingIslamicEncyclopediaData
    {
        #region serialized fields
        [SerializeField]
        private string _id;
        [SerializeField]
        private string _name;
        [SerializeField]
        private TextAsset _explanation;
        /// <summary>
        /// Explanation type reused from the main data model.
        /// </summary>
        [SerializeField]
        private IslamicEncyclopediaData.ExplanationType _type;
        #endregion
        
        /// <summary>
        /// Getter of Id (for current editor usage only) 
        /// </summary>
        public string Id
        {
            get { return _id; }
        }
        
        /// <summary>
        /// Getter of Name (for current editor usage only) 
        /// </summary>
        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Getter of Explanation (for current editor usage only) 
        /// </summary>
        public TextAsset Explanation
        {
            get { return _explanation; }
        }

        /// <summary>
        /// Getter of Type (for current editor usage only) 
        /// </summary>
        public IslamicEncyclopediaData.ExplanationType Type
        {
            get { return _type; }
        }
    }
}
