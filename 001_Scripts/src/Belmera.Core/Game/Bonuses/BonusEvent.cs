/*
 * Bonus activation event with the bonus asset as target.
 */
using Belmera.Common.Events;

namespace Belmera.Game.Bonuses
{
	public class BonusEvent : BaseEvent<BonusEventType, Bonus>
	{
		public BonusEvent(BonusEventType eventSubtype, Bonus target)
		{
			EventSubtype = eventSubtype;
			Target = target;
		}
	}
}
