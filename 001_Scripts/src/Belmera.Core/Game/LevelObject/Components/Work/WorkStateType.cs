/*
 * Rules for how many workers a work needs before it starts.
 */
namespace Belmera.Game.LevelObject.Components.Work
{
	public enum WorkStateType
	{
		WorkStartsWithoutWorkers,
		WorkStartsWithOneWorker,
		WorkStartsWithAllWorkers,
		WorkStartsWithSpecificWorkersCount
	}
}
