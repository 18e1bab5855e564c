using System;
using UnityEngine;

namespace GARRETRA.MarketingTool
{
    /// <summary>
    /// Marketing Mini-Game Data
    /// </summary>
    [Serializable]
    public class MarketingMiniGameData
    {
        #region serialized fields
        /// <summary>
        /// Key for the mini-game dictionary. It must be non-null, because Init has no guard for it.
        /// </summary>
        [SerializeField]
        private string _id;
        [SerializeField]
        private string _name;
        /// <summary>
        /// Scene loaded by name for this mini-game.
        /// </summary>
        [SerializeField]
        private string _sceneName;
        /// <summary>
        /// Category tags, matched as plain strings.
        /// </summary>
        [SerializeField]
        private string[] _categories;
        [SerializeField]
        private Sprite _icon;
        /// <summary>
        /// Typed as a plain ScriptableObject, so callers cast it to the concrete level config.
        /// </summary>
        [SerializeField]
        private ScriptableObject _levelConfiguration;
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
        /// Getter of SceneName (for current editor usage only) 
        /// </summary>
        public string SceneName
        {
            get { return _sceneName; }
        }

        /// <summary>
        /// Getter of Categories (for current editor usage only) 
        /// </summary>
        public string[] Categories
        {
            get { return _categories; }
        }

        /// <summary>
        /// Getter and Setter of Icon (for current editor usage only) 
        /// </summary>
        public Sprite Icon
        {
            get { return _icon; }
            // The only settable field, so the icon can be swapped at runtime.
            set { _icon = value; }
        }

        /// <summary>
        /// Getter of LevelConfiguration (for current editor usage only) 
        /// </summary>
        public ScriptableObject LevelConfiguration
        {
            get { return _levelConfiguration; }
        }
    }
}
