using UnityEngine.EventSystems;

namespace GARRETRA.MiniGame.DoaHarian
{
	/// <summary>
	/// Put on a solved slot and on its piece: a piece dropped there is refused with the wrong
	/// feedback and goes back.
	/// </summary>
	public class ForbidDropZone : DropZone {
		public override void OnDrop(PointerEventData eventData) {
			GameManager.Instance.PlayWrongAnimation(eventData.pointerDrag.transform.position);
		}
	}
}
