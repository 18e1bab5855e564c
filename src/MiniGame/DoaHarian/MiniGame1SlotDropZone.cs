namespace GARRETRA.MiniGame.DoaHarian
{
	/// <summary>
	/// A slot of the board that takes a verse piece; a piece already in it goes where the new one
	/// came from. The game removes it once the slot holds its right piece.
	/// </summary>
	public class MiniGame1SlotDropZone : SlotDropZone {
	}
}
