/*
 * Navigation graph subtype raised when blockers are updated.
 */
namespace Belmera.Game.NavGraph
{
	public enum NavGraphEventType
	{
		BlockersUpdated
	}
}
