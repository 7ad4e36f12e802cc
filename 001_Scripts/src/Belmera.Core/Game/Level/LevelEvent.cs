/*
 * Level event that sets only its subtype; Target stays null.
 */
using Belmera.Common.Events;

namespace Belmera.Game.Level
{
	public class LevelEvent : BaseEvent<LevelEventType, object>
	{
		public LevelEvent(LevelEventType eventSubtype)
		{
			EventSubtype = eventSubtype;
		}
	}
}
