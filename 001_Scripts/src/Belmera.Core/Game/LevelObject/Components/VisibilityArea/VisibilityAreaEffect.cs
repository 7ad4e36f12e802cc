/*
 * Declares an enum with no members for visibility area effects.
 */
namespace Belmera.Game.LevelObject.Components.VisibilityArea
{
	public enum VisibilityAreaEffect
	{
	}
}
