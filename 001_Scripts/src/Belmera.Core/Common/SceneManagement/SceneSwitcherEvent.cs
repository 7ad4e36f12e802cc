/*
 * Scene switch event carrying the switcher and a progress value: 0 at start, the load operation's
 * progress during loading, 1 at completion.
 */
using Belmera.Common.Events;

namespace Belmera.Common.SceneManagement
{
	public class SceneSwitcherEvent : BaseEvent<SceneSwitcherEventType, SceneSwitcher>
	{
		public float Progress { get; }

		public SceneSwitcherEvent(SceneSwitcherEventType eventSubtype, SceneSwitcher target, float progress)
		{
			EventSubtype = eventSubtype;
			Target = target;
			Progress = progress;
		}
	}
}
