/*
 * Triggered state transition subtype raised when its triggers complete.
 */
namespace Belmera.Game.LevelObject
{
	public enum TriggeredStateTransitionEventType
	{
		TriggersComplete
	}
}
