/*
 * Holds the per-level content that GameManager.Awake reads once: round length, background and
 * tutorial sprites, the four food prefab pools and the player sprites. The serialized fields are
 * edited on a ScriptableObject asset, and the getters expose them read-only.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.SiapinMakanan
{
    public class LevelConfiguration : ScriptableObject
    {
        /// <summary>
        /// Round length in seconds. It sets the timer and, divided by the spawn interval, the
        /// number of foods queued.
        /// </summary>
        [SerializeField] protected float duration;
        [SerializeField] protected Sprite background;
        [SerializeField] protected Sprite catcherSprite;
        [SerializeField] protected Sprite normalExample;
        [SerializeField] protected Sprite goodExample;
        [SerializeField] protected Sprite starExample;
        [SerializeField] protected Sprite badExample;
        /// <summary>
        /// Each pool needs at least one prefab; GameManager picks one at random for every queued
        /// item in that category.
        /// </summary>
        [SerializeField] protected Food[] badFoods;
        [SerializeField] protected Food[] goodFoods;
        [SerializeField] protected Food[] normalFoods;
        [SerializeField] protected Food[] starFoods;
        [SerializeField] protected Sprite playerIdle;
        [SerializeField] protected Sprite playerPositive;
        [SerializeField] protected Sprite playerNegative;
        /// <summary>
        /// May be left empty: PlayerController skips the miss animation when this sprite is null.
        /// </summary>
        [SerializeField] protected Sprite playerMiss;

        public float Duration { get { return duration; } }
        public Sprite Background { get { return background; } }
        public Sprite CatcherSprite { get { return catcherSprite; } }
        public Sprite NormalExample { get { return normalExample; } }
        public Sprite GoodExample { get { return goodExample; } }
        public Sprite StarExample { get { return starExample; } }
        public Sprite BadExample { get { return badExample; } }
        public Sprite PlayerIdle { get { return playerIdle; } }
        public Sprite PlayerPositive { get { return playerPositive; } }
        public Sprite PlayerNegative { get { return playerNegative; } }
        public Sprite PlayerMiss { get { return playerMiss; } }
        public Food[] BadFoods { get { return badFoods; } }
        public Food[] GoodFoods { get { return goodFoods; } }
        public Food[] NormalFoods { get { return normalFoods; } }
        public Food[] StarFoods { get { return starFoods; } }
    }
}
