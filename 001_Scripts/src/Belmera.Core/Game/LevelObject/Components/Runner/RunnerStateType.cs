/*
 * Runner state kinds: idle, task, tagged waypoint or random movement.
 */
namespace Belmera.Game.LevelObject.Components.Runner
{
	public enum RunnerStateType
	{
		Idle,
		Task,
		TaggedWaypoint,
		Random
	}
}
