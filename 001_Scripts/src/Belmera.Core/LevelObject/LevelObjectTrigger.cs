/*
 * Trigger asset for LevelObjectEvents filtered only by the base target rules, testing the event's
 * own target object.
 */
using Belmera.Common.Triggers;
using UnityEngine;

namespace Belmera.Game.LevelObject
{
	[CreateAssetMenu(menuName = "Belmera/Trigger/Level object trigger", fileName = "LevelObjectTrigger")]
	public class LevelObjectTrigger : TriggerWithLevelObject<LevelObjectEvent, LevelObjectEventType, Game.LevelObject.LevelObject>
	{
		protected override Game.LevelObject.LevelObject GetEventLevelObject(LevelObjectEvent triggerEvent) => triggerEvent.Target;
	}
}
