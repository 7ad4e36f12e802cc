/*
 * Trigger asset that matches dialog events by index. An event fits when its index equals
 * _dialogIndex, and this check does not look at whether the event is Show or Hide.
 */
using Belmera.Common.Triggers;
using UnityEngine;


namespace Level.Dialogs
{
    [CreateAssetMenu(menuName = "Pirates/Triggers/Dialog", fileName = "DialogTrigger")]
    public class DialogTrigger : Trigger<DialogEvent, DialogEventType, int>
    {
        [SerializeField]
        private int _dialogIndex;


        public override bool EventFitsConditions(DialogEvent triggerEvent,
            TriggerHandler<DialogEvent, DialogEventType, int> triggerHandler)
        {
            return triggerEvent.Target == _dialogIndex;
        }
    }
}
