/*
 * Subtypes of localization events; the single member is RefreshDescription.
 */
namespace Belmera.Common.Localization
{
	public enum LocalizationEventType
	{
		RefreshDescription
	}
}
