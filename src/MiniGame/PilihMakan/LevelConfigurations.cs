/*
 * Asset describing one food-choosing level. It holds the food sprites, the background, the
 * character sprites, the optional character-to-food text, the difficulty numbers and the visual
 * toggles. FoodIngredient reads it through a static reference: the Type setter accepts only values
 * below FoodCount, then takes the sprite from GetFoodImage. FoodItem sorts the same Type indices
 * into plate spawn areas by fixed ranges. Every field is read-only from outside through the
 * properties and methods below.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.PilihMakan
{
    public class LevelConfigurations : ScriptableObject
    {
        #region SERIALIZABLE FIELD
        [Header("Level Detail")]
        [SerializeField]
        private string _levelName;

        [Header("Food Sprite Collection")]
        [Tooltip("Kumpulan sprite gambar makanan yang akan ditampilkan pada level")]
        [SerializeField]
        private Sprite[] _foodItemImage;

        [Tooltip("Sprite gambar yang menjadi latar belakang")]
        [SerializeField]
        private Sprite _backgroundImage;

        [Header("Character Sprite Collection")]
        [Tooltip("Catatan: sprite karakter yang pertama(index 0) akan menjadi karakter yang paling pertama muncul")]
        [SerializeField]
        private Sprite[] _spriteList;

        [Tooltip("Centang jika ada hubungan antara makanan dengan karakter. Jika ini dicentang, jangan lupa beri nama file di field berikutnya yang berisi konfigurasi hubungan antara karakter dan makanan")]
        [Header("Associative Character-Food Config")]
        [SerializeField]
        private bool _isAssociative;

        [Tooltip("Isi dengan file yang berisi hubungan antara karakter dengan makanan jika field Is Associative dicentang. File harus berformat .txt, namun saat diisi tidak perlu menyertakan .txt")]
        [SerializeField]
        private TextAsset _foodConfigTextFile;

        [Tooltip("Banyaknya set request makanan yang muncul sampai level berakhir")]
        [SerializeField]
        [Header("Level Difficulty")]
        private int _countSet;

        [Tooltip("Waktu maksimum untuk menyelesaikan satu level")]
        [SerializeField]
        private float _maximumCompletionTime;
       
        [Tooltip("Berapa banyak makanan yang ada di request?")]
        [SerializeField]
        private int _countFoodGoal;

        [SerializeField]
        private int _countFoodOption;

        [Tooltip("Nilai ini tidak perlu diubah (default = 1)")]
        [SerializeField]
        private int _maximumGoalQuantity = 1;

        [SerializeField]
        private Sprite _gambarPiring;

        [Header("UI Visual Settings")]
        [SerializeField]
        private bool _displayMeja = true;

        [SerializeField]
        private bool _displayBackgroundOptionPanel = true;                

        #endregion

        #region PUBLIC PROPERTIES
        public Sprite GambarPiring
        {
            get
            {
                return _gambarPiring;
            }
        }

        public bool IsDisplayMeja
        {
            get
            {
                return _displayMeja;
            }
        }

        public bool IsDisplayBackgroundOptionPanel
        {
            get
            {
                return _displayBackgroundOptionPanel;
            }
        }

        /// <summary>
        /// Mengambil index sprite makanan yang dibutuhkan
        /// </summary>
        /// <param name="index">index sprite makanan yang dimulai dari 0</param>
        /// <returns>Object sprite</returns>
        public Sprite GetFoodImage(int index)
        {
            // There is no range check here. An index outside 0 to FoodCount() minus 1 throws
            // IndexOutOfRangeException, which the FoodIngredient Type setter guards against on the
            // upper side.
            return _foodItemImage[index];
        }


        /// <summary>
        /// Full image collection character
        /// </summary>
        public Sprite[] CharacterImage
        {
            get
            {
                return _spriteList;
            }
        }

        /// <summary>
        /// Mendapatkan jumlah koleksi image makanan
        /// </summary>
        /// <returns>banyaknya gambar makanan yang tersedia</returns>
        public int FoodCount()
        {
            // This is the upper bound that the FoodIngredient Type setter compares against before
            // asking for a sprite.
            return _foodItemImage.Length;
        }

        /// <summary>
        /// Latar belakang yang menjadi latar Level yang akan diplay
        /// </summary>
        public Sprite BackgroundImage
        {
            get
            {
                return _backgroundImage;
            }
        }

        /// <summary>
        /// Banyaknya set jumlah makanan yang di goal kan pada goal panel
        /// Contoh penggunaan : SillSillah
        /// </summary>
        public int CountSet
        {
            get
            {
                return _countSet;
            }
        }               

        /// <summary>
        /// Waktu maksimum untuk memilih jawaban untuk pertanyaan yang diajukan
        /// </summary>
        public float MaxTime
        {
            get
            {
                return _maximumCompletionTime;
            }
        }

        public int CountGoal
        {
            get
            {
                return _countFoodGoal;
            }
        }

        public int CountOption
        {
            get
            {
                return _countFoodOption;
            }
        }

        public int MaxGoalQuantity
        {
            get
            {
                return _maximumGoalQuantity;
            }
        }

        public string GetFoodConfigText()
        {
            // Returns the text asset's content as is; this reads the asset, so a level must have
            // the file assigned before this is called.
            return _foodConfigTextFile.text;
        }

        public bool IsAssociative
        {
            get
            {
                return _isAssociative;
            }
        }

        #endregion
        #region helper
        private string TextAssetToString(TextAsset ta)
        {
            string toReturn = string.Empty;

            // Splitting on newline keeps any carriage returns inside the pieces.
            string[] lines = ta.text.Split('\n');

            foreach (var line in lines)
            {
                // Adding a newline after every piece rebuilds the text with one extra trailing
                // newline. Example: "a\nb" splits into "a" and "b" and returns "a\nb\n".
                toReturn += line;
                toReturn += '\n';
            }


            return toReturn;
        }
        #endregion
    }
}
