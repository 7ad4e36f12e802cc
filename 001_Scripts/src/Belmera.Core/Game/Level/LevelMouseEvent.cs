/*
 * Mouse event on a level with the handling object as target.
 */
using Belmera.Common.Events;

namespace Belmera.Game.Level
{
	public class LevelMouseEvent : BaseEvent<LevelMouseEventType, IOnLevelMouseHandler>
	{
		public LevelMouseEvent(LevelMouseEventType eventSubtype, IOnLevelMouseHandler target)
		{
			EventSubtype = eventSubtype;
			Target = target;
		}
	}
}
