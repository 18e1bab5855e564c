using UnityEngine;

namespace GARRETRA.MiniGame.PilihMakan2
{
	/// <summary>
	/// A character who comes to eat: a picky one asks for one of its preferred foods, the others
	/// for a dish of each type.
	/// </summary>
	[System.Serializable]
	public class Character
	{
		[SerializeField]
		private Sprite _characterSprite;
		[SerializeField]
		private bool _isPicky;
		[SerializeField]
		private FoodData[] _preferredFoods;

		public Sprite CharacterSprite => _characterSprite;
		public bool IsPicky => _isPicky;
		public FoodData[] PreferredFoods => _preferredFoods;
	}
}
