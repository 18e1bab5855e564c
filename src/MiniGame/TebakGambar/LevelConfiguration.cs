/*
 * Level data asset with read-only properties: number of rounds, timer duration, background, the
 * three character sprites and the question list. GameManager reads it once at start.
 */
using UnityEngine;

namespace GARRETRA.MiniGame.TebakGambar
{
	public class LevelConfiguration : ScriptableObject
	{
		/// <summary>
		/// The number of rounds, taken from the start of the shuffled question list. It must not
		/// exceed the length of the question list.
		/// </summary>
		[SerializeField] private int _questionCount;
		[SerializeField] private float _duration;

		[SerializeField] private Sprite _background;
		[SerializeField] private Sprite _idleSprite;
		[SerializeField] private Sprite _wrongSprite;
		[SerializeField] private Sprite _rightSprite;

		[SerializeField] private Question[] _questions;

		public int QuestionCount
		{
			get
			{
				return _questionCount;
			}
		}

		public float Duration
		{
			get
			{
				return _duration;
			}
		}

		public Sprite Background
		{
			get
			{
				return _background;
			}
		}

		public Sprite IdleSprite
		{
			get
			{
				return _idleSprite;
			}
		}

		public Sprite WrongSprite
		{
			get
			{
				return _wrongSprite;
			}
		}

		public Sprite RightSprite
		{
			get
			{
				return _rightSprite;
			}
		}

		public Question[] Questions
		{
			get
			{
				return _questions;
			}
		}
	}
}
