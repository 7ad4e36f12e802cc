/*
 * Work subtypes: start, progress and completion.
 */
namespace Belmera.Game.LevelObject.Components.Work
{
	public enum WorkComponentEventType
	{
		WorkStart,
		WorkProgress,
		WorkComplete
	}
}
