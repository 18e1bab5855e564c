/*
 * Asset describing one hide-and-seek level: the background sprite, the stage prefab, the
 * hidden-item prefabs, the round length, and the tag used to find spawn points. GameManager reads
 * all of them once in Awake, except the tag, which it uses to search the scene after the stage
 * prefab has been instantiated.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.PetakUmpet
{
    public class LevelConfiguration: ScriptableObject
    {
        #region SERIALIZABLE FIELDS       

        /// <summary>
        /// Background
        /// </summary>
        [SerializeField]
        protected Sprite background;

        /// <summary>
        /// Stage to place hidden objects
        /// </summary>
        [SerializeField]
        protected GameObject stage;

        /// <summary>
        /// Hidden item to find
        /// </summary>
        [SerializeField]
        protected HiddenObject[] hiddenItemPools;

        /// <summary>
        /// Duration for GamePlay
        /// </summary>
        [SerializeField]
        protected float duration = 60;

        /// <summary>
        /// Respawn is one of Unity's built-in tags, so the default needs no tag setup. The stage's
        /// spawn points must carry whatever tag is set here.
        /// </summary>
        [SerializeField]
        protected string spawnTag = "Respawn";
        #endregion

        #region PUBLIC FIELDS

        /// <summary>
        /// Returns the serialized array itself; GameManager copies it before shuffling.
        /// </summary>
        public HiddenObject[] HiddenItems
        {
            get
            {
                return hiddenItemPools;
            }
        }

        public GameObject Stage
        {
            get
            {
                return stage;
            }
        }

        public Sprite Background
        {
            get
            {
                return background;
            }
        }
       
        /// <summary>
        /// GameManager passes this straight to the Timer as the countdown length.
        /// </summary>
        public float Duration
        {
            get
            {
                return duration;
            }
        }

        /// <summary>
        /// KHUSUS PETAK UMPET ONLY
        /// </summary>
        public string SpawnTag
        {
            get
            {
                return spawnTag;
            }
        }

        #endregion
    }
}
