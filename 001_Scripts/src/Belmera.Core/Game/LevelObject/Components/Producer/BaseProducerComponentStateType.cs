/*
 * Producer modes: producing repeatedly or producing once.
 */
namespace Belmera.Game.LevelObject.Components.Producer
{
	public enum BaseProducerComponentStateType
	{
		Continuous,
		OneTimeProducing
	}
}
