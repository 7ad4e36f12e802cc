/*
 * Level lifecycle subtypes: start, pause, resume, success and failure.
 */
namespace Belmera.Game.Level
{
	public enum LevelEventType
	{
		LevelStarted,
		LevelPaused,
		LevelUnPaused,
		LevelComplete,
		LevelFailed
	}
}
