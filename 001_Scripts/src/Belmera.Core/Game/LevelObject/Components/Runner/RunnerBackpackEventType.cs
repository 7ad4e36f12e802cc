/*
 * Runner backpack subtype for resources moved to the level.
 */
namespace Belmera.Game.LevelObject.Components.Runner
{
	public enum RunnerBackpackEventType
	{
		ResourcesMovedToTheLevel
	}
}
