/*
 * Object producer subtypes: production started and progress update.
 */
namespace Belmera.Game.LevelObject.Components.Producer.ObjectProducer
{
	public enum ObjectProducerEventType
	{
		StartProgress,
		CurrentProgress
	}
}
