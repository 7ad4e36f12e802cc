/*
 * Trigger asset that fires when the level's current count of one resource satisfies the configured
 * comparer; GetHandler creates a handler bound to it. The handler checks once on Start with a null
 * event, so a condition already met then counts at once instead of waiting for the next event.
 */
using Belmera.Common.Triggers;
using Belmera.Utils;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.Resources
{
    public class ResourceValueTriggerHandler : TriggerHandler<ResourceValueEvent, ResourceValueEventType, ResourceValue>
    {
        public ResourceValueTriggerHandler(int neededCount, ResourceValueEventType eventType,
            Trigger<ResourceValueEvent, ResourceValueEventType, ResourceValue> trigger) : base(neededCount, eventType, trigger)
        {
            NeededCount = neededCount;
            EventType = eventType;
            Trigger = trigger;
        }

        public override void Start()
        {
            base.Start();
            
            if (Trigger.EventFitsConditions(null, this))
            {
                IncreaseCount();
            }
        }
    }

    [CreateAssetMenu(menuName = "Belmera/Trigger/Resource value trigger", fileName = "ResourceValueTrigger")]
    public class ResourceValueTrigger : Trigger<ResourceValueEvent, ResourceValueEventType, ResourceValue>
    {
        [SerializeField]
        private Resource _resource;

        [SerializeField]
        private ValueComparer _resourceCount;

        public Resource Resource => _resource;

        public float ResourceCount => _resourceCount.Value;
        
        public override ITriggerHandler GetHandler()
        {
            return new ResourceValueTriggerHandler(NeededCount, EventType, this);
        }

        /// <summary>
        /// A null event skips the resource match and only tests the current count from the Level
        /// singleton; a real event must also concern the configured resource.
        /// </summary>
        public override bool EventFitsConditions(ResourceValueEvent triggerEvent, 
            TriggerHandler<ResourceValueEvent, ResourceValueEventType, ResourceValue> triggerHandler)
        {
            return (triggerEvent == null || triggerEvent.Target.Resource == _resource) && _resourceCount.IsValidValue(
                SceneSingleton<Level.Level>.Instance.GetResourceCount(_resource));
        }
    }
}
