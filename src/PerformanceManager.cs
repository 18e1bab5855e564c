/*
 * Keeps a single instance across scene loads and writes the frame rate into a text label each
 * frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GARRETRA
{
	public class PerformanceManager : MonoBehaviour
	{
		[SerializeField]
		private Text _fpsText;

		private static PerformanceManager _instance;

		void Awake()
		{
			if (_instance == null)
			{
				_instance = this;
			}
			else
			{
				Destroy(gameObject);
			}

			DontDestroyOnLoad(gameObject);
		}

		void Update()
		{
			if (_fpsText != null)
			{
				// The rate comes from Unity's smoothed frame time. A delta of 0.02 s shows "FPS :
				// 50", and the cast drops any fraction.
				_fpsText.text = "FPS : " + (int)(1f / Time.smoothDeltaTime);
			}
		}

		private void OnDestroy()
		{
			_fpsText = null;
			if (_instance == this)
			{
				_instance = null;
			}
		}
	}
}
