/*
 * Spawns the draggable food options into four horizontal rows and destroys them again between
 * stages. For a character that is not picky, each row gets up to _columnCount random foods of its
 * own FoodType. For a picky one, the must-have foods plus random foods with unique Ids fill every
 * row in turn. AddToHolder records the spawned foods in _availableFoods, and RemoveFromHolder
 * destroys exactly those.
 */
using System.Collections.Generic;
using GARRETRA.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA.MiniGame.PilihMakan2
{
	public class OptionHolder : MonoBehaviour
	{
		[SerializeField]
		private HorizontalLayoutGroup _mainDishHolder;
		[SerializeField]
		private HorizontalLayoutGroup _sideDishHolder;
		[SerializeField]
		private HorizontalLayoutGroup _fruitDishHolder;
		[SerializeField]
		private HorizontalLayoutGroup _wateryDishHolder;
		[SerializeField]
		private int _columnCount;
		[SerializeField, Header("Prefab")]
		private Food _foodPrefab;

		/// <summary>
		/// Works only after Awake has filled _dishHolder. With 4 rows and _columnCount 3 it gives
		/// 12.
		/// </summary>
		public int HolderCapacity => _dishHolder.Count * _columnCount;

		//List of food dish holder
		private List<HorizontalLayoutGroup> _dishHolder;
		private List<Food> _availableFoods;

		private void Awake()
		{
			_dishHolder = new List<HorizontalLayoutGroup>();
			// The row order here decides which row gets item i in the picky layout.
			_dishHolder.Add(_mainDishHolder);
			_dishHolder.Add(_sideDishHolder);
			_dishHolder.Add(_fruitDishHolder);
			_dishHolder.Add(_wateryDishHolder);
		}

        private void OnDestroy()
        {
			_mainDishHolder = null;
			_sideDishHolder = null;
			_fruitDishHolder = null;
			_wateryDishHolder = null;
			_foodPrefab = null;
			_dishHolder = null;
			_availableFoods = null;
        }

        public Food[] AddToHolder(FoodData[] foods, bool isPicky, FoodData[] mustHaveFood = null)
		{
			_availableFoods = new List<Food>();
			//if its not picky, then spawn all food on their designated dish category
			if(!isPicky)
			{
				var mains = GetFoods(foods, FoodType.Main, _columnCount);
				for (int i = 0; i < mains.Length; i++)
				{
					var food = Instantiate(_foodPrefab);
					food.SetFood(mains[i].Id, mains[i].Sprite, mains[i].FoodType);
					food.SetImage();
					food.transform.SetParent(_mainDishHolder.transform, false);
					// Each spawned food gets a CanvasGroup. Every spawn branch adds one.
					food.gameObject.AddComponent<CanvasGroup>();
					_availableFoods.Add(food);
				}

				var sides = GetFoods(foods, FoodType.Side, _columnCount);
				for (int i = 0; i < sides.Length; i++)
				{
					var food = Instantiate(_foodPrefab);
					food.SetFood(sides[i].Id, sides[i].Sprite, sides[i].FoodType);
					food.SetImage();
					food.transform.SetParent(_sideDishHolder.transform, false);
					food.gameObject.AddComponent<CanvasGroup>();
					_availableFoods.Add(food);
				}

				var fruits = GetFoods(foods, FoodType.Fruit, _columnCount);
				for (int i = 0; i < fruits.Length; i++)
				{
					var food = Instantiate(_foodPrefab);
					food.SetFood(fruits[i].Id, fruits[i].Sprite, fruits[i].FoodType);
					food.SetImage();
					food.transform.SetParent(_fruitDishHolder.transform, false);
					food.gameObject.AddComponent<CanvasGroup>();
					_availableFoods.Add(food);
				}

				var wateries = GetFoods(foods, FoodType.Watery, _columnCount);
				for (int i = 0; i < wateries.Length; i++)
				{
					var food = Instantiate(_foodPrefab);
					food.SetFood(wateries[i].Id, wateries[i].Sprite, wateries[i].FoodType);
					food.SetImage();
					food.transform.SetParent(_wateryDishHolder.transform, false);
					food.gameObject.AddComponent<CanvasGroup>();
					_availableFoods.Add(food);
				}

			}
			else //if picky, then spread all food across every dish holder in turn
			{
				// The limit is the total number of slots across all rows, so the picky layout uses
				// the full capacity.
				var results = GetFoodsWithException(foods, mustHaveFood, _columnCount * _dishHolder.Count);

				for (int i = 0; i < results.Length; i++)
				{
					var food = Instantiate(_foodPrefab);
					food.SetFood(results[i].Id, results[i].Sprite, results[i].FoodType);
					food.SetImage();
					// Foods are dealt to the rows in turn. With 4 rows, items 0, 4 and 8 go to the
					// first row and item 5 to the second, whatever their FoodType.
					food.transform.SetParent(_dishHolder[i % _dishHolder.Count].transform, false);
					food.gameObject.AddComponent<CanvasGroup>();
					_availableFoods.Add(food);
				}
			}
			return _availableFoods.ToArray();
		}

		/// <summary>
		/// Destroys the foods from the latest AddToHolder call. The list itself is only replaced by
		/// the next AddToHolder.
		/// </summary>
		public void RemoveFromHolder()
		{
			foreach (var food in _availableFoods)
			{
				food.DestroyFood();
			}
		}

		private FoodData[] GetFoods(FoodData[] data, FoodType type, int limit)
		{
			var temp = new List<FoodData>();
			for (int i = 0; i < data.Length; i++)
			{
				if(data[i].FoodType == type)
				{
					temp.Add(data[i]);
				}
			}
			var shuffled = ItemGenerator.Shuffle(temp.ToArray());

			// Caps the count at limit. If fewer foods of this type exist, all of them are used,
			// and if none exist the array is empty.
			var length = shuffled.Length <= limit ? shuffled.Length : limit;

			var result = new FoodData[length];
			for (int i = 0; i < length; i++)
			{
				result[i] = shuffled[i];
			}

			return result;
		}

		/// <summary>
		/// Starts from every food in exception, then adds shuffled foods whose Id is not yet
		/// present until limit is reached. The limit only stops these added foods, so a longer
		/// exception list is kept whole. The final shuffle mixes the must-have foods in with the
		/// rest, so they are not always dealt to the first rows.
		/// </summary>
		private FoodData[] GetFoodsWithException(FoodData[] data, FoodData[] exception, int limit)
		{
			var dataToPutIn = new List<FoodData>();

			for (int i = 0; i < exception.Length; i++)
			{
				dataToPutIn.Add(exception[i]);
			}

			var dataToShuffle = ItemGenerator.Shuffle(data);

			//put additional data to fill limit
			for (int i = 0; i < dataToShuffle.Length && (dataToPutIn.Count < limit); i++)
			{
				//check whether the id is already contain the id
				bool isContain = false;
				for (int j = 0; j < dataToPutIn.Count; j++)
				{
					if(dataToShuffle[i].Id == dataToPutIn[j].Id)
					{
						isContain = true;
						break;
					}
				}

				if (!isContain)
					dataToPutIn.Add(dataToShuffle[i]);
			}
			var shuffled = ItemGenerator.Shuffle(dataToPutIn.ToArray());
			return shuffled;
		}
	}
}
