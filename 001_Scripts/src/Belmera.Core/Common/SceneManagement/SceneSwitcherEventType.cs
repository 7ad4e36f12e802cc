/*
 * Phases of a scene switch, in the order they are dispatched.
 */
namespace Belmera.Common.SceneManagement
{
	public enum SceneSwitcherEventType
	{
		SCENE_SWITCH,
		SWITCH_PROGRESS,
		SWITCH_COMPLETE
	}
}
