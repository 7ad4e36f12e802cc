/*
 * Resource value subtypes: value, limit, work use and flying resource.
 */
namespace Belmera.Game.Resources
{
	public enum ResourceValueEventType
	{
		ResourceValueChanged,
		ResourceLimitChanged,
		ResourceToWork,
		AddFlyResource
	}
}
