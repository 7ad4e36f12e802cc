/*
 * Carries a LevelObjectEventType subtype and the LevelObject it concerns, dispatched through
 * EventManager.
 */
using Belmera.Common.Events;
using Belmera.Game.Level;

namespace Belmera.Game.LevelObject
{
	public class LevelObjectEvent : BaseEvent<LevelObjectEventType, LevelObject>
	{
		public LevelObjectEvent(LevelObjectEventType eventSubtype, LevelObject target)
		{
			EventSubtype = eventSubtype;
			Target = target;
		}
	}
}
