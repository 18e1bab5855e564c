/*
 * Places a dropped food onto one of five plate slots chosen by its FoodType, and later sends the
 * food back by calling ResetFoodPosition on it. PlaceFoodOnPlate reparents the food under the slot
 * for its type, centres it in that slot, and resizes it to a square of _foodSizeOnPlate.
 * ResetFoodOnPlate walks the same slots, so the two methods must keep the same set of slot fields.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.PilihMakan2
{
	public class FoodDropZone : MonoBehaviour
	{
		[SerializeField]
		private Transform _mainDish;
		[SerializeField]
		private Transform _sideDish;
		[SerializeField]
		private Transform _fruitDish;
		[SerializeField]
		private Transform _wateryDish;
		[SerializeField]
		private Transform _oneTypeDish;
		/// <summary>
		/// Used as both width and height of the food's RectTransform once it is on the plate.
		/// </summary>
		[SerializeField]
		private float _foodSizeOnPlate;

		private void OnDestroy()
		{
			_mainDish = null;
			_sideDish = null;
			_fruitDish = null;
			_wateryDish = null;
			_oneTypeDish = null;
		}

		public void PlaceFoodOnPlate(Food food)
		{
			switch (food.FoodType)
			{
				case FoodType.Main:
					food.transform.SetParent(_mainDish);
					food.transform.localPosition = Vector2.zero;
					break;
				case FoodType.Side:
					food.transform.SetParent(_sideDish);
					food.transform.localPosition = Vector2.zero;
					break;
				case FoodType.Fruit:
					food.transform.SetParent(_fruitDish);
					food.transform.localPosition = Vector2.zero;
					break;
				case FoodType.Watery:
					food.transform.SetParent(_wateryDish);
					food.transform.localPosition = Vector2.zero;
					break;
				// Any FoodType other than the four listed goes to _oneTypeDish.
				default:
					food.transform.SetParent(_oneTypeDish);
					food.transform.localPosition = Vector2.zero;
					break;
			}

			// The size is read, changed and written back because sizeDelta is a struct. A
			// _foodSizeOnPlate of 80 gives an 80 by 80 food, whatever its size was in the option
			// holder.
			var rt = food.GetComponent<RectTransform>();
			var size = rt.sizeDelta;
			size.x = _foodSizeOnPlate;
			size.y = _foodSizeOnPlate;
			food.GetComponent<RectTransform>().sizeDelta = size;
		}

		/// <summary>
		/// Only the first Food found under each occupied slot gets its position reset. An empty
		/// slot is skipped, which avoids calling a method on a null result.
		/// </summary>
		public void ResetFoodOnPlate()
		{
			if (_mainDish.childCount > 0)
				_mainDish.GetComponentInChildren<Food>().ResetFoodPosition();
			if (_sideDish.childCount > 0)
				_sideDish.GetComponentInChildren<Food>().ResetFoodPosition();
			if (_fruitDish.childCount > 0)
				_fruitDish.GetComponentInChildren<Food>().ResetFoodPosition();
			if (_wateryDish.childCount > 0)
				_wateryDish.GetComponentInChildren<Food>().ResetFoodPosition();
			if (_oneTypeDish.childCount > 0)
				_oneTypeDish.GetComponentInChildren<Food>().ResetFoodPosition();
		}
	}
}
