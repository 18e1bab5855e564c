using UnityEngine;

namespace GARRETRA.MiniGame.PilihMakan2
{
	/// <summary>
	/// One food of a level: its id, picture and dish.
	/// </summary>
	[System.Serializable]
	public class FoodData
	{
		[SerializeField]
		private int _id;
		[SerializeField]
		private Sprite _sprite;
		[SerializeField]
		private FoodType _foodType;

		public int Id => _id;
		public Sprite Sprite => _sprite;
		public FoodType FoodType => _foodType;
	}
}
