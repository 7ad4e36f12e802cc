/*
 * Level condition subtypes: progress, completion and withdrawn completion.
 */
namespace Belmera.Game.Level
{
	public enum LevelConditionEventType
	{
		Update,
		Complete,
		CancelComplete
	}
}
