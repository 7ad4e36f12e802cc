/*
 * Declares an enum with no members for audio component states.
 */
namespace Belmera.Game.LevelObject.Components.AudioComponent
{
	public enum AudioComponentStateType
	{
	}
}
