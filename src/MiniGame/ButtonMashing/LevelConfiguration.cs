/*
 * Level asset read once by GameManager.Awake: the rival prefab and RivalType, an optional
 * background sound with its on flag, the tired sound given to the player, and extra sounds played
 * at random during the race.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.ButtonMashing {
    public class LevelConfiguration : ScriptableObject {
        [SerializeField]
        protected GameObject rivalPrefab;
        [SerializeField]
        protected RivalType rivalType;

        #region Background Sound
        [SerializeField]
        protected bool useBGS;
        [SerializeField]
        protected AudioDetail backgroundSound;
        #endregion


        #region Tired SFX
        [SerializeField]
        protected AudioDetail tiredSFX;
        #endregion

        /// <summary>
        /// GameManager reads Length on every enabled frame; an empty array turns the random extra
        /// sounds off.
        /// </summary>
        [SerializeField]
        protected AudioDetail[] additionalSFX;

        public GameObject RivalPrefab { get { return rivalPrefab; } set { rivalPrefab = value; } }
        

        public RivalType RivalType { get { return rivalType; } set { rivalType = value; } }

        public bool UseBGS { get { return useBGS; } set { useBGS = value; } }
        public AudioDetail BGS { get { return backgroundSound; } set { backgroundSound = value; } }

        public AudioDetail TiredSFX { get { return tiredSFX; } set { tiredSFX = value; } }

        public AudioDetail[] AdditionalSFX { get { return additionalSFX; } set { additionalSFX = value; } }
    }
}
