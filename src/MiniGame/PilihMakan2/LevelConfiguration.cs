/*
 * Holds the level data the food-matching GameManager reads in SetLevelConfiguration: the food
 * pool, the characters, and the sprites for tutorial, table, plate, background and food holder. It
 * is a ScriptableObject with read-only properties, and the game never changes it.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.PilihMakan2
{
	public class LevelConfiguration : ScriptableObject
	{
		[SerializeField]
		private FoodData[] _foods;
        [SerializeField]
        private Character[] _characters;
        [SerializeField]
        private Sprite _tutorialSprite;
        [SerializeField]
        private Sprite _tableSprite;
        [SerializeField]
        private Sprite _plateSprite;
        [SerializeField]
        private Sprite _backgroundSprite;
        [SerializeField]
        private Sprite _foodHolderSprite;

        public FoodData[] Foods
        {
            get { return _foods; }
        }
        /// <summary>
        /// GameManager shuffles a copy of this array, so its order here does not matter.
        /// </summary>
        public Character[] Characters
        {
            get { return _characters; }
        }

        /// <summary>
        /// May be null. GameManager then hides the table image.
        /// </summary>
        public Sprite TableSprite
        {
            get { return _tableSprite; }
        }

        public Sprite PlateSprite
        {
            get { return _plateSprite; }
        }

        public Sprite Background
        {
            get { return _backgroundSprite; }
        }

        public Sprite DishesHolderSprite
        {
            get { return _foodHolderSprite; }
        }

        public Sprite Tutorial
        {
            get { return _tutorialSprite; }
        }

	}
}
