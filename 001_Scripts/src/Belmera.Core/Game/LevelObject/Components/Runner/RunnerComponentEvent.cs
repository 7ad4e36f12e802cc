/*
 * Event that carries a runner subtype, such as StartRunning, Idle or CompleteRunning, together
 * with the runner that raised it.
 */
using Belmera.Common.Events;

namespace Belmera.Game.LevelObject.Components.Runner
{
    public class RunnerComponentEvent: BaseEvent<RunnerComponentEventType, RunnerComponent>
    {
        public RunnerComponentEvent(RunnerComponentEventType eventSubtype, RunnerComponent target)
        {
            EventSubtype = eventSubtype;
            Target = target;
        }
    }
}
