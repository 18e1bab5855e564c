/*
 * Stores one level of the hidden-clue game as an asset: a background sprite and the item sprites
 * to be found. Both properties return the serialized references, so the Items array is the asset's
 * own array and not a copy.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.PenglihatanSuper
{
    /// <summary>
    /// Daftar clue tersembunyi dan background gambar untuk tiap level permainan
    /// </summary>
    public class LevelConfiguration : ScriptableObject
    {
        #region SERIALIZABLE FIELD

        [SerializeField]
        private Sprite _background = null;

        [SerializeField]
        private Sprite[] _items = null;

        #endregion

        #region PUBLIC PROPERTIES

        public Sprite Background
        {
            get
            {
                return _background;
            }
        }

        public Sprite[] Items
        {
            get
            {
                return _items;
            }
        }

        #endregion

    }
}
