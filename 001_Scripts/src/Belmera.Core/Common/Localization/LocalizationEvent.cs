/*
 * Localization event that sets only its subtype; Target stays at its default null.
 */
using Belmera.Common.Events;

namespace Belmera.Common.Localization
{
	public class LocalizationEvent : BaseEvent<LocalizationEventType, object>
	{
		public LocalizationEvent(LocalizationEventType eventSubtype)
		{
			EventSubtype = eventSubtype;
		}
	}
}
