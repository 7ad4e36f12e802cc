/*
 * Which level objects a trigger applies to: any, its owner, or tagged ones.
 */
namespace Belmera.Game.LevelObject
{
	public enum TriggerWithLevelObjectType
	{
		Any,
		TriggerOwner,
		LevelObjectWithTags
	}
}
