/*
 * Freeze modes: all changes, decreases only, or increases only.
 */
namespace Belmera.Game.Bonuses
{
	public enum LevelResourceFreezeBonusType
	{
		FreezeAll,
		FreezeDecrease,
		FreezeIncrease
	}
}
