/*
 * Event reporting a trigger handler's progress, with the handler as target.
 */
using Belmera.Common.Events;

namespace Belmera.Common.Triggers
{
	public class TriggerHandlerEvent : BaseEvent<TriggerHandlerEventType, ITriggerHandler>
	{
		public TriggerHandlerEvent(TriggerHandlerEventType eventSubtype, ITriggerHandler target)
		{
			EventSubtype = eventSubtype;
			Target = target;
		}
	}
}
