/*
 * Event reporting a runner's backpack resources moved to the level. Backpack is the list passed
 * in, not a copy, so listeners share the caller's list.
 */
using System.Collections.Generic;
using Belmera.Common.Events;
using Belmera.Game.Resources;

namespace Belmera.Game.LevelObject.Components.Runner
{
	public class RunnerBackpackEvent : BaseEvent<RunnerBackpackEventType, RunnerComponent>
	{
		public List<ResourceValue> Backpack { get; }

		public RunnerBackpackEvent(RunnerBackpackEventType eventSubtype, RunnerComponent target, List<ResourceValue> backpack)
		{
			EventSubtype = eventSubtype;
			Target = target;
			Backpack = backpack;
		}
	}
}
