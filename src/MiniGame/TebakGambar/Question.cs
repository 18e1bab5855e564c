/*
 * Asset pairing a name with a silhouette sprite and a full picture sprite.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.TebakGambar
{
	public class Question : ScriptableObject
	{
		[SerializeField] protected string objectName;
		[SerializeField] protected Sprite silhouette;
		[SerializeField] protected Sprite objectImage;

		public string ObjectName
		{
			get
			{
				// A null or empty name reads as "Untitled". Answer matching compares these names.
				if (string.IsNullOrEmpty(objectName))
				{
					return "Untitled";
				}
				return objectName;
			}
		}

		public Sprite Silhouette
		{
			get
			{
				return silhouette;
			}
		}

		public Sprite ObjectImage
		{
			get
			{
				return objectImage;
			}
		}
	}
}
