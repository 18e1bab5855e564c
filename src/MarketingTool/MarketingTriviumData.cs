using System;
using UnityEngine;

namespace GARRETRA.MarketingTool
{
    /// <summary>
    /// Marketing Trivium Data
    /// </summary>
    [Serializable]
    public class MarketingTriviumData
    {
        #region serialized fields
        /// <summary>
        /// Key for the trivium dictionary. A null or empty id leaves the item out of the index and
        /// the list.
        /// </summary>
        [SerializeField]
        private string _id;
        [SerializeField]
        private string _name;
        /// <summary>
        /// Explanation text asset for this fact.
        /// </summary>
        [SerializeField]
        private TextAsset _explanation;
        [SerializeField]
        private Sprite _icon;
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
        /// Getter of Icon (for current editor usage only) 
        /// </summary>
        public Sprite Icon
        {
            get { return _icon; }
        }
    }
}
