/*
 * Task manager subtypes: queued, started, cancelled and complete.
 */
namespace Belmera.Game.TaskManagement
{
	public enum TaskManagerEventType
	{
		TaskQueued,
		TaskStarted,
		TaskCancelled,
		TaskComplete
	}
}
