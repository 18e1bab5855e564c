/*
 * Shows and queries a countdown: GameManager starts it with the round length, calls UpdateTimer
 * every frame to write the remaining seconds into the Text beside it, and polls IsTimeUp to end
 * the round.
 */
using com.kleberswf.lib.core;
using com.kleberswf.lib.ultility;
using GARRETRA.MiniGame.MatchThree;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace GARRETRA.MiniGame.MatchThree.Hijaiyah3
{
	[RequireComponent(typeof(Text), typeof(Timer))]
	public class GameTimerManager : Singleton<GameTimerManager>
	{
		private Timer _timer;
		private Text _text;

		protected override void Awake()
		{
			base.Awake();

			_timer = GetComponent<Timer>();
			_text = GetComponent<Text>();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			_timer = null;
			_text = null;
		}

		public void StartTimer(float initDuration)
		{
			_timer.SetDuration(initDuration);
			_timer.StartTimer();
			UpdateTimer();
		}

		public void StopTimer()
		{
			_timer.StopTimer();
		}

		public void UpdateTimer()
		{
			// The 0 format rounds to whole seconds, so 12.6 shows as 13s.
			_text.text = string.Format("{0}s", _timer.GetCurrentTimer().ToString("0"));
		}

		public bool IsTimeUp()
		{
			return _timer.GetCurrentTimer() <= 0;
		}
	}

}
