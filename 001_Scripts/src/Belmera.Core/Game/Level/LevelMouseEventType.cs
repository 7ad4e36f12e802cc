/*
 * Mouse interaction subtypes: hover enter, hover exit, press and release.
 */
namespace Belmera.Game.Level
{
	public enum LevelMouseEventType
	{
		MouseOver,
		MouseOut,
		MouseDown,
		MouseUp
	}
}
