using System.Collections.Generic;
using UnityEngine;

namespace GARRETRA.MiniGame.DoaHarian
{
	/// <summary>
	/// One row of the answer column: its rect and the head, body and tail parts in it.
	/// </summary>
	[System.Serializable]
	public class RowAnswer {
		[SerializeField] Rect _rootRectData = new Rect(0, 0, 0, 0);
		[SerializeField] List<ColumnAnswer> _columnAnswerList = new List<ColumnAnswer>();

		public Rect RootRectData {
			get { return _rootRectData; }
			set { _rootRectData = value; }
		}
		public List<ColumnAnswer> ColumnAnswerList {
			get { return _columnAnswerList; }
			set { _columnAnswerList = value; }
		}
	}
}
