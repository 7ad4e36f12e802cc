/*
 * Loads scenes asynchronously one at a time in a coroutine, reporting start, per-frame progress
 * and completion through the EventManager. A request made during a load is held as one pending
 * scene, started after the current load finishes.
 */
using System.Collections;
using Belmera.Common.Events;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Belmera.Common.SceneManagement
{
	public class SceneSwitcher : ApplicationSingleton<SceneSwitcher>
	{
		public static bool IsSwitching { get; private set; }

		private string _switchingTo;
		private string _nextScene;

		public void SwitchScene(string sceneName)
		{
			if (IsSwitching)
			{
				// While loading A, requests for B then C leave only C pending; asking for A again
				// keeps the earlier pending value.
				_nextScene = sceneName != _switchingTo ? sceneName : _nextScene;
				return;
			}
			StartCoroutine(DoSwitchScene(sceneName));
		}

		private IEnumerator DoSwitchScene(string sceneName)
		{
			IsSwitching = true;
			_switchingTo = sceneName;
			SceneSingleton<EventManager>.Instance.DispatchEvent(new SceneSwitcherEvent(SceneSwitcherEventType.SCENE_SWITCH, this, 0f));
			AsyncOperation operation = SceneManager.LoadSceneAsync(sceneName);
			while (!operation.isDone)
			{
				SceneSingleton<EventManager>.Instance.DispatchEvent(new SceneSwitcherEvent(SceneSwitcherEventType.SWITCH_PROGRESS, this, operation.progress));
				yield return null;
			}
			// Cleared before the completion event, so a listener calling SwitchScene starts a new
			// load instead of being queued.
			IsSwitching = false;
			SceneSingleton<EventManager>.Instance.DispatchEvent(new SceneSwitcherEvent(SceneSwitcherEventType.SWITCH_COMPLETE, this, 1f));
			if (_nextScene != null)
			{
				string nextScene = _nextScene;
				// Cleared before the recursive call so the queued scene does not run twice.
				_nextScene = null;
				SwitchScene(nextScene);
			}
		}
	}
}
