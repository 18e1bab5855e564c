/*
 * A board tile that reports pointer input to the GameManager and shows its selected state.
 * Pressing selects its connected group, releasing drops the highlight, and clicking commits the
 * match at the tile's position; Touch swaps the look when the manager includes or releases the
 * tile.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace GARRETRA.MiniGame.MatchThree.Hijaiyah3
{
	public class MatchObject : BaseMatchThreeHijaiyahObject
	{
		[SerializeField] private EventTrigger _eventTrigger;
		[SerializeField] private Animator _animator;
		private bool _isTouch;

		private Vector3 _defaultScale;

		private GameManager _gameManager;

		public void Start()
		{
			EventTrigger.Entry entry = new EventTrigger.Entry { eventID = EventTriggerType.PointerUp };
			entry.callback.AddListener((data) => OnPointerUp((PointerEventData)data));
			_eventTrigger.triggers.Add(entry);

			entry = new EventTrigger.Entry { eventID = EventTriggerType.PointerDown };
			entry.callback.AddListener((data) => OnPointerDown((PointerEventData)data));
			_eventTrigger.triggers.Add(entry);

			entry = new EventTrigger.Entry { eventID = EventTriggerType.PointerClick };
			entry.callback.AddListener((data) => OnPointerClick((PointerEventData)data));
			_eventTrigger.triggers.Add(entry);

			// The scale recorded here is the one Touch restores after the 90% pressed scale.
			_defaultScale = transform.localScale;

			_gameManager = (GameManager)BaseMatchThreeHijaiyahGameManager<MatchObject>.Instance;
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			_eventTrigger = null;
			_animator = null;
			_gameManager = null;
		}

		public void OnPointerDown(PointerEventData data)
		{
			_gameManager.TapMatchObject(this);
		}

		public void OnPointerUp(PointerEventData data)
		{
			_gameManager.TapMatchObject(null);
		}

		public void OnPointerClick(PointerEventData data)
		{
			_gameManager.Match(transform.position);
		}

		/// <summary>
		/// Repeated calls with the same state return early; otherwise the Touch animator flag, the
		/// OnHold or Background sprite and the 0.9 scale change together.
		/// </summary>
		public void Touch(bool isTouch)
		{
			if (_isTouch == isTouch)
			{
				return;
			}

			_isTouch = isTouch;

			_animator.SetBool("Touch", _isTouch);

			_backgroundHolder.sprite = !_isTouch ? _generatedMatchObject.Background : _generatedMatchObject.OnHold;
			transform.localScale = !_isTouch ? _defaultScale : _defaultScale * 0.9f;
		}
	}
}
