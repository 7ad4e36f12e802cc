/*
 * A trigger asset that fires for tutorial events whose target index equals _tutorialIndex. The
 * event subtype is not checked.
 */
using Belmera.Common.Triggers;
using UnityEngine;

namespace Level.Tutorial
{
    [CreateAssetMenu(menuName = "Pirates/Triggers/Tutorial")]
    public class TutorialTrigger : Trigger<TutorialEvent, TutorialEventType, int>
    {
        /// <summary>
        /// Defaults to 0, so an asset left unconfigured matches events for tutorial index 0.
        /// </summary>
        [SerializeField] int _tutorialIndex = 0;

        public override bool EventFitsConditions(TutorialEvent triggerEvent, TriggerHandler<TutorialEvent,
            TutorialEventType, int> triggerHandler)
        {
            return triggerEvent.Target == _tutorialIndex;
        }
    }
}
