using System;
using UnityEngine;

namespace GARRETRA.MarketingTool
{
    /// <summary>
    /// Marketing Character Data
    /// </summary>
    [Serializable]
    public class MarketingCharacterData
    {
        #region serialized fields
        /// <summary>
        /// Key for the character dictionary. Characters with a null or empty id are neither indexed
        /// nor listed.
        /// </summary>
        [SerializeField]
        private string _id;
        [SerializeField]
        private string _name;
        /// <summary>
        /// Two prefab icons are kept separately. Nothing here picks between them.
        /// </summary>
        [SerializeField]
        private GameObject _icon;
        [SerializeField]
        private GameObject _icon2;
        /// <summary>
        /// Explanation text asset shown for the character.
        /// </summary>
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
        public GameObject Icon
        {
            get { return _icon; }
        }

        /// <summary>
        /// Getter of Icon2 (for current editor usage only) 
        /// </summary>
        public GameObject Icon2
        {
            get { return _icon2; }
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
