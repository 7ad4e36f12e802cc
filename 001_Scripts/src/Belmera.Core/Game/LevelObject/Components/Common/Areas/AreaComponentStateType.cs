/*
 * Declares an enum with no members for area component states.
 */
namespace Belmera.Game.LevelObject.Components.Common.Areas
{
	public enum AreaComponentStateType
	{
	}
}
