/*
 * Trigger asset, created from the Unity asset menu, that reacts to resource producer events. It
 * identifies the level object involved through the event target's LevelObject and leaves matching
 * to its base class.
 */
using Belmera.Common.Triggers;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Producer.ResourceValueProducer
{
    [CreateAssetMenu(menuName = "Belmera/Trigger/Resource value producer trigger", fileName = "ResourceValueProducerTrigger")]
    public class ResourceValueProducerComponentTrigger: TriggerWithLevelObject<ResourceValueProducerComponentEvent, ResourceValueProducerComponentEventType, ResourceValueProducerComponent>
    {
        protected override LevelObject GetEventLevelObject(ResourceValueProducerComponentEvent triggerEvent)
        {
            return triggerEvent.Target.LevelObject;
        }
    }
}
