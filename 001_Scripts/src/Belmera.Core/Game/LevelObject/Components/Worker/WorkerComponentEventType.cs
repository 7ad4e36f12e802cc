/*
 * Worker task subtypes: received, started, cancelled and complete.
 */
namespace Belmera.Game.LevelObject.Components.Worker
{
	public enum WorkerComponentEventType
	{
		TaskRecieved,
		TaskStarted,
		TaskCancelled,
		TaskComplete
	}
}
