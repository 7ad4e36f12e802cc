/*
 * Declares an enum with no members for waypoint seeker events.
 */
namespace Belmera.Game.LevelObject.Components.WaypointSeeker
{
	public enum WaypointSeekerComponentEventType
	{
	}
}
