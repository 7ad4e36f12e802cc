/*
 * Trigger contract that builds a handler bound to a given level object.
 */
using Belmera.Common.Triggers;

namespace Belmera.Game.LevelObject
{
	public interface ITriggerWithLevelObject
	{
		TriggerWithLevelObjectType TargetType { get; }
		ITriggerHandler GetHandler(LevelObject levelObject);
	}
}
