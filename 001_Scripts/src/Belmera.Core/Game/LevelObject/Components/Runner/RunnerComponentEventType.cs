/*
 * Runner subtypes for running, idling and waypoint results.
 */
namespace Belmera.Game.LevelObject.Components.Runner
{
	public enum RunnerComponentEventType
	{
		StartRunning,
		CompleteRunning,
		Idle,
		TargetWaypointNotFound,
		WaypointReached
	}
}
