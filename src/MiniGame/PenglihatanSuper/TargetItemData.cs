/*
 * Plain data pair for one clue to find: an id and a sprite. They can only be set together, through
 * SetTargetData. The empty constructor leaves both null until that call, so readers should not use
 * Id or Sprite before it.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.PenglihatanSuper
{
    /// <summary>
    /// Informasi clue tersembunyi yang perlu dicari
    /// </summary>
    public class TargetItemData 
    {
        private string _id;

        private Sprite _sprite;

        #region CONSTRUCTORS

        public TargetItemData():base() { }

        #endregion

        #region PUBLIC FIELDS

        public string Id
        {
            get
            {
                return _id;
            }
        }

        public Sprite Sprite
        {
            get
            {
                return _sprite;
            }
        }

        #endregion

        #region PUBLIC METHODS       

        public void SetTargetData(string id, Sprite sprite)
        {
            _id = id;
            _sprite = sprite;
        }

        #endregion

    }
}
