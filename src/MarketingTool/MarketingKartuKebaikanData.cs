using System;
using UnityEngine;

namespace GARRETRA.MarketingTool
{
    /// <summary>
    /// Marketing Kartu Kebaikan Data
    /// </summary>
    [Serializable]
    public class MarketingKartuKebaikanData
    {
        #region serialized fields
        /// <summary>
        /// Key for the kartu kebaikan dictionary. A null or empty id keeps the card out of the
        /// index and the list.
        /// </summary>
        [SerializeField]
        private string _id;
        [SerializeField]
        private string _name;
        /// <summary>
        /// Sprite shown for the card.
        /// </summary>
        [SerializeField]
        private Sprite _icon;
        [SerializeField]
        private TextAsset _explanation;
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
        /// Getter of Icon (for current editor usage only) 
        /// </summary>
        public Sprite Icon
        {
            get { return _icon; }
        }

        /// <summary>
        /// Getter of Explanation (for current editor usage only) 
        /// </summary>
        public TextAsset Explanation
        {
            get { return _explanation; }
        }
    }
}
