/*
 * Worker component state kinds; the only member is Active.
 */
namespace Belmera.Game.LevelObject.Components.Worker
{
	public enum WorkerComponentStateType
	{
		Active
	}
}
