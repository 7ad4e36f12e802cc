/*
 * Resource value producer subtypes: start, stop, filling and produced.
 */
namespace Belmera.Game.LevelObject.Components.Producer.ResourceValueProducer
{
	public enum ResourceValueProducerComponentEventType
	{
		Start,
		Stop,
		Filling,
		Produced
	}
}
