/*
 * Serializable settings that pair resources with level conditions in three tiers: low, middle and
 * high. AcceptabilityResource groups one of each tier. Every tier class holds a Resource plus a
 * start and a stop LevelCondition behind read-only properties. Nothing here evaluates the
 * conditions; the classes only carry inspector-set data.
 */
using Belmera.Game.Level;
using Belmera.Game.Resources;
using UnityEngine;

namespace Level
{
    [System.Serializable]
    public class AcceptabilityResource
    {
        /// <summary>
        /// All three tiers are filled from the inspector; the properties below only expose them.
        /// </summary>
        [SerializeField] private LowResourceTrigger lowResourceTrigger;
        [SerializeField] private MiddleResourceTrigger middleResourceTrigger;
        [SerializeField] private HighResourceTrigger highResourceTrigger;

        public LowResourceTrigger LowResourceTrigger =>
            lowResourceTrigger;

        public MiddleResourceTrigger MiddleResourceTrigger =>
            middleResourceTrigger;

        public HighResourceTrigger HighResourceTrigger =>
            highResourceTrigger;
    }


    [System.Serializable]
    public class LowResourceTrigger
    {
        [SerializeField] private Resource resourceLow;
        /// <summary>
        /// Start and stop are separate LevelCondition values, so a tier can begin and end on
        /// different rules.
        /// </summary>
        [SerializeField] private LevelCondition startTriggerResourceLow;
        [SerializeField] private LevelCondition stopTriggerResourceLow;

        public Resource ResourceLow => resourceLow;
        public LevelCondition StartTriggerResourceLow => startTriggerResourceLow;
        public LevelCondition StopTriggerResourceLow => stopTriggerResourceLow;
    }

    [System.Serializable]
    public class MiddleResourceTrigger
    {
        [SerializeField] private Resource resourceMiddle;
        [SerializeField] private LevelCondition startTriggerResourceMiddle;
        [SerializeField] private LevelCondition stopTriggerResourceMiddle;

        public Resource ResourceMiddle => resourceMiddle;
        public LevelCondition StartTriggerResourceMiddle => startTriggerResourceMiddle;
        public LevelCondition StopTriggerResourceMiddle => stopTriggerResourceMiddle;
    }

    [System.Serializable]
    public class HighResourceTrigger
    {
        [SerializeField] private Resource resourceHigh;
        [SerializeField] private LevelCondition startTriggerResourceHigh;
        [SerializeField] private LevelCondition stopTriggerResourceHigh;

        public Resource ResourceHigh => resourceHigh;
        public LevelCondition StartTriggerResourceHigh => startTriggerResourceHigh;
        public LevelCondition StopTriggerResourceHigh => stopTriggerResourceHigh;
    }
}
