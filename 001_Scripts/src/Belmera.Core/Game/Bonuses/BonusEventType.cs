/*
 * Bonus lifecycle subtypes: start and end of the bonus duration.
 */
namespace Belmera.Game.Bonuses
{
	public enum BonusEventType
	{
		Activate,
		Deactivate
	}
}
