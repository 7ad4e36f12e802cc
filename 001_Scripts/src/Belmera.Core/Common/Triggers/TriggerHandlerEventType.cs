/*
 * Handler progress subtypes: counted but not yet complete, or complete.
 */
namespace Belmera.Common.Triggers
{
	public enum TriggerHandlerEventType
	{
		TriggerHandlerUpdate,
		TriggerHandlerComplete
	}
}
