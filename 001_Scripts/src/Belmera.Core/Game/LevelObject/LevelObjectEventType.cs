/*
 * Level object subtypes: enabled, disabled, state change and animation end.
 */
namespace Belmera.Game.LevelObject
{
	public enum LevelObjectEventType
	{
		Enabled,
		Disabled,
		StateChanged,
		AnimationEnd
	}
}
