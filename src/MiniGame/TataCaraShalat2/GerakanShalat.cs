/*
 * Holds the data for one entry of a TataCaraShalat2 sequence as a ScriptableObject asset. This
 * covers the sprites for the question, the choice button and an optional helper, the name and
 * description text, an Arabic description image and a recitation clip.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.TataCaraShalat2
{
    [System.Serializable]
    public class GerakanShalat : ScriptableObject
    {
        #region Fields

        [SerializeField]
        private string _id;
        [SerializeField]
        private Sprite _gerakanSprite;
        [SerializeField]
        private Sprite _gerakanButtonSprite;
        [SerializeField]
        private Sprite _helperSprite;
        [SerializeField]
        private string _namaGerakan;
        [SerializeField, TextArea]
        private string _deskripsiGerakan;
        [SerializeField]
        private Sprite _deskripsiArab;
        [SerializeField]
        private AudioDetail _bunyiBacaan;

        #endregion Fields

        #region Properties

        public string Id { get { return _id; } set { _id = value; } }
        public Sprite GerakanSprite { get { return _gerakanSprite; } set { _gerakanSprite = value; } }
        public Sprite GerakanButtonSprite { get { return _gerakanButtonSprite; } set { _gerakanButtonSprite = value; } }
        public Sprite HelperSprite { get { return _helperSprite; } set { _helperSprite = value; } }
        public Sprite DeskripsiArab { get { return _deskripsiArab; } set { _deskripsiArab = value; } }
        public AudioDetail BunyiBacaan { get { return _bunyiBacaan; } set { _bunyiBacaan = value; } }
        public string NamaGerakan
        {
            get
            {
                // An empty or null name is shown as "Untitled" instead of a blank label.
                if (string.IsNullOrEmpty(_namaGerakan))
                    return "Untitled";

                return _namaGerakan;
            }

            set { _namaGerakan = value; }
        }

        public string DeskripsiGerakan
        {
            get
            {
                // An empty or null description is shown as "No description".
                if (string.IsNullOrEmpty(_deskripsiGerakan))
                    return "No description";

                return _deskripsiGerakan;
            }

            set { _deskripsiGerakan = value; }
        }

        #endregion Properties
    }
}
