using com.kleberswf.lib.core;
using UnityEngine;

namespace GARRETRA
{
    /// <summary>
    /// The player's data on this device: the parent and the child playing, saved to a file. Until
    /// an account is loaded a guest child plays.
    /// </summary>
    public class PlayerDataManager : Singleton<PlayerDataManager>
    {
        private const string FileName = "PlayerData";
        private const string GuestId = "guest";

        public ParentData Parent { get; private set; }

        protected override void Awake()
        {
            base.Awake();

            Parent = SerializationManager.Load<ParentData>(FileName);
            if (Parent == null)
            {
                Parent = new ParentData { PlayingChild = new PlayerProgress { Id = GuestId } };
            }
        }

        /// <summary>
        /// Adds the energi kebaikan just earned to the total kept on this device.
        /// </summary>
        public void SaveEnergiKebaikan(int energiKebaikan)
        {
            PlayerPrefs.SetInt(PlayerPrefsKey.EnergiKebaikan(), PlayerPrefs.GetInt(PlayerPrefsKey.EnergiKebaikan(), 0) + energiKebaikan);
        }

        /// <summary>
        /// Keeps the best star count a mini-game replay has reached.
        /// </summary>
        public void SaveGrindingMiniGameStar(string mongoId, int star)
        {
            string key = PlayerPrefsKey.MiniGameStar(mongoId);
            PlayerPrefs.SetInt(key, Mathf.Max(PlayerPrefs.GetInt(key, 0), star));
        }

        /// <summary>
        /// Writes the player's data to this device; sending it to the server is the account's part.
        /// </summary>
        public void Save(bool sendToServer)
        {
            SerializationManager.Save(FileName, Parent);
        }
    }
}
