/*
 * Object producer progress event with the producing component as target.
 */
using Belmera.Common.Events;

namespace Belmera.Game.LevelObject.Components.Producer.ObjectProducer
{
	public class ObjectProducerEvent : BaseEvent<ObjectProducerEventType, ObjectProducerComponent>
	{
		public ObjectProducerEvent(ObjectProducerEventType eventSubtype, ObjectProducerComponent target)
		{
			EventSubtype = eventSubtype;
			Target = target;
		}
	}
}
