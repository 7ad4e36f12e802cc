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

		public void SwitchScene(string sceneName)
		{
			if (IsSwitching)
			{
				return;
			}
			StartCoroutine(DoSwitchScene(sceneName));
		}

		private IEnumerator DoSwitchScene(string sceneName)
		{
			IsSwitching = true;
			SceneSingleton<EventManager>.Instance.DispatchEvent(new SceneSwitcherEvent(SceneSwitcherEventType.SCENE_SWITCH, this, 0f));
			AsyncOperation operation = SceneManager.LoadSceneAsync(sceneName);
			while (!operation.isDone)
			{
				SceneSingleton<EventManager>.Instance.DispatchEvent(new SceneSwitcherEvent(SceneSwitcherEventType.SWITCH_PROGRESS, this, operation.progress));
				yield return null;
			}
			IsSwitching = false;
			SceneSingleton<EventManager>.Instance.DispatchEvent(new SceneSwitcherEvent(SceneSwitcherEventType.SWITCH_COMPLETE, this, 1f));
		}
	}
}
