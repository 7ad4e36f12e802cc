/*
 * One button in a building's task menu, bound to a Task and to the LevelObject above it.
 * FillingButtonEvent runs when the menu opens; it prints the price, hides the button if the level
 * config does not match its task, and rebinds the click. A click queues the task for the building
 * if it is available and otherwise shows a missing-resource tooltip. Hovering shows a task
 * tooltip.
 */
using Context;
using ContextMenu;
using Level.Tutorial;
using Belmera.Common.Events;
using Belmera.Game.LevelObject.Components.Worker;
using Belmera.Game.LevelObject.Components.ResourseStorage;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Belmera.Game.Level;
using Michsky.UI.ModernUIPack;
using UnityEngine.Animations;
using System;
using Belmera.Common.Resource;
using Belmera.Game.Selecting.SelectedTarget;
using Belmera.Game.Resources;
using Belmera.Game.LevelObject;
using Belmera.Common.Localization;
using Belmera.Game.Players.CurrentPlayer;

[RequireComponent(typeof(Button))]
public class ItemTasksBuildings : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private int indexClickTutor;
    [SerializeField] private Task task;
    private TextMeshProUGUI _textCountPrice;
    private Button _selectTask;
    private LevelObject _levelObject;
    public Task Task => task;

    private void Awake()
    {
        _selectTask = GetComponent<Button>();
        _levelObject = GetComponentInParent<LevelObject>();
        _textCountPrice = GetComponentInChildren<TextMeshProUGUI>();
    }

    public string GetLocalizationText()
    {
        return SceneSingleton<LocalizationManager>.Instance.GetString(task.TaskDescription);
    }

    public List<TaskCost> GetListTaskCost()
    { 
        return task.CurrentTaskCosts;  
    }

    public void FillingButtonEvent()
    {
        if (_textCountPrice != null && task != null)
        {
            var prices = task.GetCurrentCosts(_levelObject);
            // Shows the last cost's amount as a positive whole number, so a negative count appears
            // without its sign.
            _textCountPrice.text = Mathf.Abs(prices.Last().ResourceCount).ToString("f0");
        }

        CheckTaskToLevel();

       
        // RemoveAllListeners clears only listeners added from code, so calling this on each Open
        // leaves exactly one OnSelectTask bound.
        _selectTask.onClick.RemoveAllListeners();
        _selectTask.onClick.AddListener(OnSelectTask);
    }

    private void CheckTaskToLevel()
    {
        PiratesLevelConfig config = SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig as PiratesLevelConfig;

        // The button stays visible only if some entry's name occurs inside the task name; for
        // example, an entry named Wood keeps a task named WoodLevel2. With no match, the button is
        // deactivated.
        for (int i = 0; i < config.RestrictedTasks.Count; i++)
        {
            if (task.name.Contains(config.RestrictedTasks[i].name)) return;
        }

        gameObject.SetActive(false);
    }

    //проверка
    private void OnSelectTask()
    {
        if (task.IsTaskAvailable(_levelObject))
        {
            SceneSingleton<ContextMenu.ContextMenu>.Instance.GetListLevelObject().Add(_levelObject);
            SceneSingleton<TaskManager>.Instance.AddTask(_levelObject, task);
            // Unbinding stops further clicks from queuing the task again until FillingButtonEvent
            // rebinds it.
            _selectTask.onClick.RemoveListener(OnSelectTask);

            // Searches the grandparent's hierarchy for a progress bar and, if one exists, closes
            // its resource indicator.
            var closeIndicator = transform.parent.parent.GetComponentInChildren<ProducerResourceProgresBar>();
            if (closeIndicator != null)
            {
                closeIndicator.ClosedIndicatorResource();
            }

            

            SceneSingleton<EventManager>.Instance.DispatchEvent(new TutorialEvent(TutorialEventType.Click, indexClickTutor));
        }
        else
        {
            SceneSingleton<ToolTipBuildings>.Instance.CalculateNoResource(task, transform);
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Anchors the tooltip half a world unit above this button.
        SceneSingleton<ToolTipBuildings>.Instance.CalculateToolTip(task, transform.position + Vector3.up / 2);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        SceneSingleton<ToolTipBuildings>.Instance.DisableToolTip();
    }
}
