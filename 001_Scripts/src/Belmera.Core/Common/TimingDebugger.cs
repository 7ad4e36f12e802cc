/*
 * Draws one label with game time, time scale and frame delta in milliseconds (0.0167 s shows
 * 16.7), only while ShowInfo is set.
 */
using UnityEngine;

namespace Belmera.Common
{
	public class TimingDebugger : MonoBehaviour
	{
		public bool ShowInfo { get; set; }

		private void OnGUI()
		{
			if (!ShowInfo)
			{
				return;
			}
			GUI.Label(new Rect(10, 10, 300, 20), $"Time: {Time.time:F1}  Scale: {Time.timeScale:F1}  Delta: {Time.deltaTime * 1000f:F1} ms");
		}
	}
}
