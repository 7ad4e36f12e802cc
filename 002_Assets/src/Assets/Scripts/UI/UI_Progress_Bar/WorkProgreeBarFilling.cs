/*
 * Drives a progress bar and a reward effect for the WorkComponent found in this object's parents.
 * Start subscribes to WorkComponentEvent, and the handler ignores events from other components. On
 * WorkStart and WorkProgress it shows and fills the bar. On WorkComplete it hides the bar and
 * sends the first reward resource to FlyResource, either directly or, when isExpedition is set,
 * through each worker's ColonistExpeditionSaveResource. Works lasting 0.3 or less skip the bar and
 * only produce the reward.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Expedition;
using Belmera.Common.Events;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.LevelObject.Components.Worker;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.UI;

public class WorkProgreeBarFilling : MonoBehaviour
{
    [SerializeField]
    private bool isBattleShip;

    [SerializeField]
    private bool isExpedition;

    [SerializeField]
    private Image filling;

    [SerializeField] 
    private FlyResource flyResource;

    /// <summary>
    /// Filled from the work's workers on WorkStart of a longer work; short works reuse whatever the
    /// list currently holds.
    /// </summary>
    [SerializeField]
    private List<WorkerComponent> listWorkers;

    private Image _backGroundFilling;
    private WorkComponent _workComponent;

    private void Start()
    {
        EventManager.Instance.AddEventListener<WorkComponentEvent>(OnCurrentWorkComponent);

        // The Image on this object is the bar's background, and its enabled flag also serves as
        // the bar's visible state in the WorkProgress case.
        _backGroundFilling = GetComponent<Image>();

        _workComponent = GetComponentInParent<WorkComponent>();
    }

    private void EnableToDisableWorkProgressBar(bool isEnable)
    {
        // Showing resets the fill to 0 so each new work starts from an empty bar.
        if (isEnable)
        {
            _backGroundFilling.enabled = true;
            filling.enabled = true;

            filling.fillAmount = 0;

            return;
        }

        _backGroundFilling.enabled = false;
        filling.enabled = false;
    }

    private void FillingImage(float normalize)
    {
        filling.fillAmount = normalize;
    }

    private void OnCurrentWorkComponent(WorkComponentEvent workComponentEvent)
    {
        if (workComponentEvent.Target != _workComponent || _workComponent == null)
        {
            return;
        }

        // Short works never show a bar. Every event for them returns here, and only WorkComplete
        // creates the reward effect.
        if (workComponentEvent.Target.WorkTime <= 0.3f)
        {
            if (workComponentEvent.EventSubtype == WorkComponentEventType.WorkComplete && flyResource != null)
            {
                // Rewards come from the level object's current state, and only the first entry is
                // shown.
                var resources = workComponentEvent.Target.GetResourcesForWorker(workComponentEvent.Target.LevelObject.CurrentStateName);

                if (resources.Count() > 0 && resources != null)
                {
                    if (!isExpedition)
                    {
                        flyResource.CreateCoinsResourceIndicator(resources.First().Resource);
                    }
                    else
                    {
                        for (int i = 0; i < listWorkers.Count; i++)
                        {
                            listWorkers[i].GetComponent<ColonistExpeditionSaveResource>().
                                AddFlyResource(flyResource, resources.First().Resource);
                        }
                    }
                }
            }

            return;
        }

        switch (workComponentEvent.EventSubtype)
        {
            case WorkComponentEventType.WorkStart:
                // Workers are captured at start so the expedition branch of WorkComplete knows
                // which workers to credit.
                listWorkers = workComponentEvent.Target.GetWorkers().ToList();
                EnableToDisableWorkProgressBar(true);
                break;
            case WorkComponentEventType.WorkProgress:

                // Re-shows the bar if a progress event arrives while it is hidden, for example
                // after the 0.99 cutoff of an earlier work.
                if (_backGroundFilling.enabled == false)
                {
                    EnableToDisableWorkProgressBar(true);
                }

                FillingImage(workComponentEvent.Target.WorkProgress);

                // Hides the bar from 0.99 on, before WorkComplete arrives.
                if (workComponentEvent.Target.WorkProgress >= 0.99f)
                {
                    EnableToDisableWorkProgressBar(false);
                }

                break;
            case WorkComponentEventType.WorkComplete:

                var resources = workComponentEvent.Target.GetResourcesForWorker(
                    workComponentEvent.Target.LevelObject.CurrentStateName);

                if (flyResource != null && resources.Any())
                {
                    var resource = resources.First().Resource;
                    
                    if (resource != null)
                    {
                        if (!isExpedition)
                        {
                            // Battle ships use their own coin effect; other non-expedition objects
                            // use the resource indicator effect.
                            if (isBattleShip)
                            {
                                flyResource.CreateCoinsBattleShip(resource);
                            }
                            else
                            {
                                flyResource.CreateCoinsResourceIndicator(resource);
                            }
                        }
                        else
                        {
                            for (int i = 0; i < listWorkers.Count; i++)
                            {
                                listWorkers[i].GetComponent<ColonistExpeditionSaveResource>().AddFlyResource(flyResource, resource);
                            }
                        }
                    }
                }

                // The bar is hidden on completion whether or not a reward was shown.
                EnableToDisableWorkProgressBar(false);
                break;
            
            default:
                // Any other subtype of a longer work throws.
                throw new ArgumentOutOfRangeException();
        }
    }
    
    private void OnDestroy()
    {
        // Instance may be null during teardown, in which case ?. skips the call.
        EventManager.Instance?.RemoveEventListener<WorkComponentEvent>(OnCurrentWorkComponent);
    }
}
