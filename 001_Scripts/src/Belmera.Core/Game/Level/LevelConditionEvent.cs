/*
 * Level condition event with the condition as target.
 */
using Belmera.Common.Events;

namespace Belmera.Game.Level
{
	public class LevelConditionEvent : BaseEvent<LevelConditionEventType, LevelCondition>
	{
		public LevelConditionEvent(LevelConditionEventType eventSubtype, LevelCondition target)
		{
			EventSubtype = eventSubtype;
			Target = target;
		}
	}
}
