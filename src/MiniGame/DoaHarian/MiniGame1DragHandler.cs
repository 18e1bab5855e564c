using UnityEngine;
using UnityEngine.EventSystems;

namespace GARRETRA.MiniGame.DoaHarian
{
	/// <summary>
	/// A verse piece. While it is held the other pieces let raycasts pass, so the slot under a
	/// piece can take the drop; let go, it sits in the middle of its spawn point or slot, and the
	/// board is judged once every slot is filled.
	/// </summary>
	public class MiniGame1DragHandler : DragHandler {
		public override void OnBeginDrag(PointerEventData eventData) {
			GameManager.Instance.ChangeDragStateTo(GameManager.DragState.Drag);
			GameManager.Instance.SetActiveRaycastExcept(gameObject, false);
			base.OnBeginDrag(eventData);
		}

		public override void OnEndDrag(PointerEventData eventData) {
			base.OnEndDrag(eventData);
			ResetPosition();
			GameManager.Instance.SetActiveRaycastExcept(gameObject, true);
			GameManager.Instance.ChangeDragStateTo(GameManager.DragState.Idle);
			GameManager.Instance.CheckForValidation();
		}

		/// <summary>
		/// Puts the piece back in the middle of the spawn point or slot it was last left in.
		/// </summary>
		public void ResetPosition() {
			transform.SetParent(MyOldParent, false);
			((RectTransform)transform).anchoredPosition = Vector2.zero;
		}
	}
}
