namespace GARRETRA.MiniGame.PilihMakan2
{
	/// <summary>
	/// The dish a food belongs to; a non-picky character asks for them in this order.
	/// </summary>
	public enum FoodType
	{
		Main = 1,
		Side = 2,
		Fruit = 3,
		Watery = 4
	}
}
