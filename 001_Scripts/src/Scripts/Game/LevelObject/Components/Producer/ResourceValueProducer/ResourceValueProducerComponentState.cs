/*
 * Producer state with a serialized list of resource values, which ResourceValueProducerComponent
 * hands to the level on each completed cycle and returns for lookups by state name.
 */
using System;
using System.Collections.Generic;
using Belmera.Game.Resources;
using Belmera.Utils.Cache;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Producer.ResourceValueProducer
{
    [Serializable]
    public class ResourceValueProducerComponentState: BaseProducerComponentState
    {
        [SerializeField] private List<ResourceValue> _resourceValues;
        public List<ResourceValue> ResourceValues => _resourceValues;
    }
}
