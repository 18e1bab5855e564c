using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DragState = GARRETRA.MiniGame.DoaHarian.GameManager.DragState;

namespace GARRETRA.MiniGame.PilihMakan2
{
	/// <summary>
	/// A food among the options. Dropped on the plate, the food that is asked for stays there; any
	/// other goes back to its row. Either way the game judges it.
	/// </summary>
	[RequireComponent(typeof(Image))]
	public class Food : DragHandler
	{
		private int _id;
		private Sprite _sprite;
		private FoodType _foodType;

		public int Id => _id;
		public Sprite Sprite => _sprite;
		public FoodType FoodType => _foodType;

		public void SetFood(int id, Sprite sprite, FoodType foodType)
		{
			_id = id;
			_sprite = sprite;
			_foodType = foodType;
		}

		public void SetImage()
		{
			GetComponent<Image>().sprite = _sprite;
		}

		public override void OnBeginDrag(PointerEventData eventData)
		{
			GameManager.Instance.DragState = DragState.Drag;
			base.OnBeginDrag(eventData);
		}

		public override void OnEndDrag(PointerEventData eventData)
		{
			base.OnEndDrag(eventData);
			GameManager.Instance.DragState = DragState.Idle;
			if (eventData.pointerEnter == null || eventData.pointerEnter.name != GameManager.Instance.PlateName)
				return;

			// Judged before the game is told, since the game moves on to the next food at once.
			if (GameManager.Instance.IsCorrect(this))
			{
				eventData.pointerEnter.GetComponent<FoodDropZone>().PlaceFoodOnPlate(this);
				enabled = false;
			}
			GameManager.Instance.OnFoodDropped(this);
		}

		/// <summary>
		/// Puts the food back in the row it was taken from.
		/// </summary>
		public void ResetFoodPosition()
		{
			transform.SetParent(MyOldParent, false);
			transform.localPosition = Vector3.zero;
			enabled = true;
		}

		public void DestroyFood()
		{
			Destroy(gameObject);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			_sprite = null;
		}
	}
}
