/*
 * How a task target is chosen: initiator, previous target, or tagged object.
 */
namespace Belmera.Game.TaskManagement
{
	public enum TaskTargetType
	{
		TaskInitiator,
		PreviousTaskTarget,
		LevelObjectWithTags
	}
}
