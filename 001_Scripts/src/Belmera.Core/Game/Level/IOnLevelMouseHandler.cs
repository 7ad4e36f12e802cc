/*
 * Exposes a priority for objects handling mouse input on a level.
 */
namespace Belmera.Game.Level
{
	public interface IOnLevelMouseHandler
	{
		int GetMouseHandlerPriority();
	}
}
