/*
 * Opens and closes a building's action buttons in response to level clicks. A mouse down on the
 * parent level object opens them when its current state has exactly countTaskToOpenButton tasks
 * and, if there is a work component, a free waypoint exists; otherwise a no-path tooltip and the
 * blocked path are shown. While they are open, the next level mouse down anywhere, a pointer click
 * outside the tutorial, or a state whose task count differs closes them. A change to a watched
 * resource resumes a Stop state as Working_Repeat.
 */
using System.Collections.Generic;
using Belmera.Common.Events;
using ContextMenu;
using Belmera.Game.Level;
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.Resources;
using Level;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.EventSystems;

public class ManadgerItem_UI : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    private List<Resource> listResourceChange;
    /// <summary>
    /// Number of tasks the current state must have for the buttons to open or stay open.
    /// </summary>
    [SerializeField]
    private int countTaskToOpenButton;
    private WorkComponent _workComponent;
    private LevelObject _levelObject;
    private AnimationButtonBuildings _animationButtonBuildings;
    private ContextMenuObject _contextMenuObject;
    /// <summary>
    /// True while the buttons are open; every close path resets it so the next mouse down closes
    /// rather than reopens.
    /// </summary>
    private bool _isDown;

    private void Start()
    { 
        // Resource events are only subscribed when a list is set; OnDestroy removes the listener
        // either way.
        if (listResourceChange != null)
        {
            SceneSingleton<EventManager>.Instance.AddEventListener<ResourceValueEvent>(OnResourceChange);
        }
        
        SceneSingleton<EventManager>.Instance.AddEventListener<LevelMouseEvent>(OnLevelMouseEventHandler);
        SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnCurrentLevelObject);
        _workComponent = GetComponentInParent<WorkComponent>();
        _levelObject = GetComponentInParent<LevelObject>();
        _animationButtonBuildings = GetComponentInChildren<AnimationButtonBuildings>();
        _contextMenuObject = GetComponentInChildren<ContextMenuObject>();


    }

    private void OnResourceChange(ResourceValueEvent resourceValueEvent)
    {
        if (!listResourceChange.Contains(resourceValueEvent.Target.Resource))
        {
            return;
        }
        
        if (_levelObject.CurrentStateName == "Stop")
        {
            _levelObject.CurrentStateName = "Working_Repeat";
        }
    }

   

    public void CloseButton()
    {
        _animationButtonBuildings.Close();
        _isDown = false;
    }
    
    private void OnCurrentLevelObject(LevelObjectEvent levelObjectEvent)
    {
        
        // Skips other objects, objects without buttons and events that arrive with no current
        // state.
        if (_levelObject != levelObjectEvent.Target || _animationButtonBuildings == null || levelObjectEvent.Target.CurrentState == null)
        {
            return;
        }

        if (levelObjectEvent.Target.CurrentState.Tasks.Count != countTaskToOpenButton)
        {
            _animationButtonBuildings.Close();
        }
    }

    private void OnLevelMouseEventHandler(LevelMouseEvent levelMouseEvent)
    {
        if (_animationButtonBuildings == null)
        {
            return;
        }

        if (_contextMenuObject != null)
        {
            // While the context menu reports totem darkness, clicks neither open nor close the
            // buttons.
            if (_contextMenuObject.IsTotemDarkness)
            {
                return;
            }
        }
        

        // Checked before the target test, so with the buttons open any mouse down, even on another
        // object, closes them and returns without reopening.
        if (levelMouseEvent.EventSubtype == LevelMouseEventType.MouseDown && _isDown)
        {
            _animationButtonBuildings.Close();
            _isDown = false;
            return;
        }
        
        LevelObject levelObjectMouse = levelMouseEvent.Target as LevelObject;
        
        
        if ( levelObjectMouse != _levelObject )
        {
            return;
        }

        if (levelObjectMouse.CurrentState.Tasks.Count != countTaskToOpenButton)
        {
            return;
        }

        if (levelMouseEvent.EventSubtype == LevelMouseEventType.MouseDown && _isDown == false && _levelObject.CurrentState.Tasks.Count == countTaskToOpenButton)
        {
            if (_workComponent != null)
            {
                // Item1 of the returned pair is the waypoint; null means no free waypoint on the
                // base point's affected edges, so the buttons stay closed.
                if (_workComponent.GetNearestFreeWaypointWithDistance(ContextMenu.ContextMenu.Instance.BasePoint.AffectedEdges, false).Item1 == null)
                {
                    SceneSingleton<Tooltip>.Instance.NotPathToolTip(_levelObject);
                    SceneSingleton<BlockedPathDrawer>.Instance.Show(_workComponent, ContextMenu.ContextMenu.Instance.BasePoint);
                    return;
                }
            }

            _animationButtonBuildings.Open();
            _isDown = true;
        }
    }

    private void OnDestroy()
    {
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelMouseEvent>(OnLevelMouseEventHandler);
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnCurrentLevelObject);
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<ResourceValueEvent>(OnResourceChange);
    }


    public void OnPointerClick(PointerEventData eventData)
    {
        // While the persistent tutorial count is 1, pointer clicks leave the buttons open.
        if (SceneSingleton<Belmera.Common.Profiles.ProfileManager>.Instance.GetActiveProfile<Profile.PiratesPlayerProfile>()
            .GetPersistentResourceCount("tutorial") == 1)
        {
            return;
        }

        if (_isDown)
        {
            _animationButtonBuildings.Close();
            _isDown = false;
        }
    }
}
