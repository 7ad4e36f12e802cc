/*
 * Drives the step-by-step tutorial overlay for one level. Start collects the child arrows and the
 * level config's tutorial conditions, starts each condition listening, and subscribes to the scene
 * EventManager. When a LevelConditionEvent shows a tutorial's count reaching its needed count,
 * ShowTutorial runs once for that tutorial: it shows a text panel and starts an optional close
 * trigger, and for CountIndex 0 or 3 it limits which level objects are enabled and points arrows
 * at targets. The tutorial closes through HideTutorial when its close trigger completes or when
 * tasks finish on every arrowed object. HideContent restores the panels, arrows, objects,
 * background and the level's Started flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Profile;
using Belmera.Common.Audio;
using Belmera.Common.Events;
using Belmera.Common.Profiles;
using Belmera.Common.Triggers;
using Belmera.Game.Level;
using Belmera.Game.LevelObject;
using MoveCamera;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;


namespace Level.Tutorial
{
    public class TutorialUI_lvl_3 : MonoBehaviour
    {
        [SerializeField] private Image panelTextDown;
        [SerializeField] private Button buttonPanelTextDown;
        [SerializeField] private Image panelTextUp;
        [SerializeField] private Button buttonPanelTextUp;

        [SerializeField] private AudioData sound;
        
        /// <summary>
        /// Pool of arrow markers taken from this object's children; the CalculateSetArrowToObject
        /// methods use arrow i for target i, so a step needs at least as many arrows as targets.
        /// </summary>
        private List<Arrow> _listArrows;
        /// <summary>
        /// Tutorial currently on screen, or null; HideTutorial does nothing while it is null.
        /// </summary>
        private Tutorial _currentTutorial;
        private List<LevelObject> _levelObjects;
        /// <summary>
        /// Tutorials already shown, so each is shown at most once per scene.
        /// </summary>
        private List<Tutorial> _showedTutorials;
        /// <summary>
        /// Maps each arrowed level object to its arrow's index in _listArrows; OnTaskManagerEvent
        /// empties it one completed task at a time and closes the tutorial when it becomes empty.
        /// </summary>
        private Dictionary<LevelObject, int> _arrowsByObjects;
        /// <summary>
        /// Handler of the current tutorial's close trigger; OnTriggerEvent only reacts to events
        /// whose Target is this exact instance.
        /// </summary>
        private ITriggerHandler _triggerHandler;
        private List<LevelCondition> _tutorials;
        private Background _background;



        /// <summary>
        /// Undoes Start: removes the three event listeners, skipping removal when the EventManager
        /// Instance is null, and stops every tutorial's listening.
        /// </summary>
        private void OnDestroy()
        {
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelConditionEvent>(OnLevelConditionEvent);
            
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<TriggerHandlerEvent>(OnTriggerEvent);

            SceneSingleton<EventManager>.Instance?.RemoveEventListener<TaskInQueueEvent>(OnTaskManagerEvent);

            foreach (var tutorial in _tutorials)
            {
                ((Tutorial) tutorial).StopListen();
            }
        }
        

        
        private void Start()
        {
            // Must be found before HideContent at the end of Start, which switches the background
            // on.
            _background = FindObjectOfType<Background>();
            
            _tutorials = new List<LevelCondition>();
            _listArrows = new List<Arrow>();
            _showedTutorials = new List<Tutorial>();
            _levelObjects = new List<LevelObject>();
            _arrowsByObjects = new Dictionary<LevelObject, int>();
            
            SceneSingleton<EventManager>.Instance.AddEventListener<LevelConditionEvent>(OnLevelConditionEvent);
            
            SceneSingleton<EventManager>.Instance.AddEventListener<TaskInQueueEvent>(OnTaskManagerEvent);
            
            SceneSingleton<EventManager>.Instance.AddEventListener<TriggerHandlerEvent>(OnTriggerEvent);
            
            // GetComponentsInChildren without includeInactive only returns arrows on active
            // objects, so arrows must be active in the scene; each one is then hidden until a step
            // places it.
            foreach (var arrow in GetComponentsInChildren<Arrow>())
            {
                _listArrows.Add(arrow);
                arrow.gameObject.SetActive(false);
            }
            
            // Replaces the empty list made above; every entry is cast to Tutorial here and in the
            // handlers, so a condition of another type would throw InvalidCastException.
            _tutorials = SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig.Tutorials.ToList();
            
            foreach (var tutorial in _tutorials)
            {
                ((Tutorial) tutorial).StartListen();
            }
            // Starts from a reset state: panels and arrows hidden, all level objects enabled,
            // Started set to true.
            HideContent();
        }

        /// <summary>
        /// Closes the current tutorial: hides content, stops and drops its close trigger, clears
        /// _currentTutorial before dispatching the Hide event, and lets the level take mouse input
        /// again.
        /// </summary>
        public void HideTutorial()
        {
            if (_currentTutorial == null)
            {
                return;
            }
            
            HideContent();

            if (_triggerHandler != null)
            {
                _triggerHandler.Stop();
                _triggerHandler = null;
            }

            var tutorial = _currentTutorial;
            
            _currentTutorial = null;
            
            // Finds the tutorial's position in _tutorials. For [A, B, C] and B, the loop counts 0
            // at A and 1 at B, then breaks, giving 1; if the tutorial is not found the result is
            // Count - 1, or -1 for an empty list.
            int index = -1;
            
            foreach (Tutorial item in _tutorials)
            {
                index++;
                
                if (item == tutorial) break;
            }
            
            EventManager.Instance.DispatchEvent(new TutorialEvent(TutorialEventType.Hide, index));
            
            if (Belmera.Game.Level.Level.Instance != null)
            {
                Belmera.Game.Level.Level.Instance.IgnoreMouse = false;
            }
        }

        /// <summary>
        /// Shows one tutorial step. With the tutorial resource at zero it only resumes the level
        /// and shows the background, leaving _currentTutorial unset.
        /// </summary>
        private void ShowTutorial(Tutorial tutorial)
        {

            if (IsTutorFalse())
            {
                SceneSingleton<Belmera.Game.Level.Level>.Instance.Started = true;
                
                _background.gameObject.SetActive(true);
                
                return;
            }

            if (Belmera.Game.Level.Level.Instance == null )
            {
                return;
            }
            // HideContent resets everything and sets Started to true, so Started is set back to
            // false a few lines later while the step is shown; arrow bookkeeping from an earlier
            // step is dropped as well.
            HideContent();
            _arrowsByObjects.Clear();
            
            if (SceneSingleton<ProfileManager>.Instance.GetActiveProfile<PiratesPlayerProfile>().GetPersistentResourceCount("tutorial") == 0) return;
            
            Belmera.Game.Level.Level.Instance.Started = false;
            _currentTutorial = tutorial;
            
            // An empty Text leaves both panels hidden by HideContent. The Button variants also
            // show the panel's button, None hides all four, and an unknown value throws.
            if (_currentTutorial.Text != string.Empty)
            {
                switch (_currentTutorial.PositionTextPanel)
                {
                    case PositionTextPanel.Down:
                        // The grow-in starts before the panel is activated; its first frame runs
                        // inside StartCoroutine, so the panel never appears at full size first.
                        StartCoroutine(OpenCloseWindow(panelTextDown.gameObject));
                        panelTextDown.gameObject.SetActive(true);
                        panelTextDown.GetComponentInChildren<TextMeshProUGUI>().text = _currentTutorial.Text;
                        break;
                    case PositionTextPanel.Up:
                        StartCoroutine(OpenCloseWindow(panelTextUp.gameObject));
                        panelTextUp.gameObject.SetActive(true);
                        panelTextUp.GetComponentInChildren<TextMeshProUGUI>().text = _currentTutorial.Text;
                        break;
                    case PositionTextPanel.DownButton:
                        StartCoroutine(OpenCloseWindow(panelTextDown.gameObject));
                        panelTextDown.gameObject.SetActive(true);
                        panelTextDown.GetComponentInChildren<TextMeshProUGUI>().text = _currentTutorial.Text;
                        buttonPanelTextDown.gameObject.SetActive(true);
                        break;
                    case PositionTextPanel.UpButton:
                        StartCoroutine(OpenCloseWindow(panelTextUp.gameObject));
                        panelTextUp.gameObject.SetActive(true);
                        panelTextUp.GetComponentInChildren<TextMeshProUGUI>().text = _currentTutorial.Text;
                        buttonPanelTextUp.gameObject.SetActive(true);
                        break;
                    case PositionTextPanel.None:
                        panelTextDown.gameObject.SetActive(false);
                        panelTextUp.gameObject.SetActive(false);
                        buttonPanelTextDown.gameObject.SetActive(false);
                        buttonPanelTextUp.gameObject.SetActive(false);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            

            // Any previous close trigger is stopped before the new one is started, so only one
            // handler is live and OnTriggerEvent matches only that handler.
            _triggerHandler?.Stop();
            _triggerHandler = null;
            if (tutorial.CloseTrigger != null)
            {
                _triggerHandler = tutorial.CloseTrigger.GetHandler();
                _triggerHandler.Start();
            }
            
            

            // Step 0 lets the level run, enables only the objects with the tutorial's tags, points
            // an arrow at each one and moves the camera to the last of them; Last throws
            // InvalidOperationException if no object has the tags.
            if (tutorial.TagCollection.Contains(_currentTutorial.TagCollection) && _currentTutorial.CountIndex == 0)
            {
                Belmera.Game.Level.Level.Instance.Started = true;
                
                _levelObjects.Clear();
                 
                Belmera.Game.Level.Level.Instance.GetLevelObjectsByTags(tutorial.TagCollection, ref _levelObjects);
            
                List<LevelObject> levelObjects = Belmera.Game.Level.Level.Instance.GetLevelObject();

                // All objects are disabled first, so the second loop leaves exactly the tagged
                // ones enabled.
                for (int i = 0; i < levelObjects.Count; i++)
                {
                    levelObjects[i].CalculateEnable(false);
                }

                for (int i = 0; i < _levelObjects.Count; i++)
                {
                    _levelObjects[i].CalculateEnable(true);
                }
                
                CalculateSetArrowToObject();
                
                SceneSingleton<ToMoveCamera>.Instance.MoveCameraObject(_levelObjects.Last().transform, null);
            }
            
            // Step 3 disables every level object, points arrows at all ItemTasksBuildings in the
            // scene, hides the background and adds 100 of the first on-level resource; Started
            // stays false from above.
            if (tutorial.TagCollection.Contains(_currentTutorial.TagCollection) && 3 == _currentTutorial.CountIndex)
            {
                _levelObjects.Clear();
                 
                List<LevelObject> levelObjects = SceneSingleton<Belmera.Game.Level.Level>.Instance.GetLevelObject();

                Resource resource;
                for (int i = 0; i < levelObjects.Count; i++)
                {
                    levelObjects[i].CalculateEnable(false);
                }
                
                CalculateSetArrowToObject<ItemTasksBuildings>();
            
                _background.gameObject.SetActive(false);
                
                resource = ((PiratesLevelConfig) SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig)
                    .OnLevelResources.First().Resource;
                
                Belmera.Game.Level.Level.Instance.ModifyResourceCount(resource, 100, false);
            }
            // Same index search as in HideTutorial; the Show event carries the tutorial's position
            // in _tutorials.
            int index = -1;
            
            foreach (Tutorial item in _tutorials)
            {
                index++;
                
                if (item == tutorial) break;
            }
            
            EventManager.Instance.DispatchEvent(new TutorialEvent(TutorialEventType.Show, index));
        }
        
        /// <summary>
        /// Places arrow i over _levelObjects[i], offset by GetPlusDirection, and records the pair
        /// so that task completion can hide it. Dictionary.Add throws ArgumentException if an
        /// object appears twice.
        /// </summary>
        private void CalculateSetArrowToObject()
        {
            var plus = GetPlusDirection(_currentTutorial.PositionAnimationArrow);

            if (_levelObjects.Count > 0)
            {
                for (int i = 0; i < _levelObjects.Count; i++)
                {
                    var arrow = _listArrows[i];
                    
                    arrow.gameObject.SetActive(true);
                    arrow.SetPosition(_levelObjects[i].transform.position + plus);
                    // The animator trigger name is the enum's numeric value as text; for example,
                    // value 2 fires trigger "2".
                    arrow.Animator.SetTrigger(((int) _currentTutorial.PositionAnimationArrow).ToString("f0"));
                    
                    _arrowsByObjects.Add(_levelObjects[i], i);
                }
            }
        }
        
        /// <summary>
        /// Like CalculateSetArrowToObject, but it targets every scene object of type T and records
        /// nothing in _arrowsByObjects, so these arrows stay up until HideContent hides them.
        /// </summary>
        private void CalculateSetArrowToObject<T>() where T : MonoBehaviour
        {
            var items = FindObjectsOfType<T>().ToList();

            var plus = GetPlusDirection(_currentTutorial.PositionAnimationArrow);

            for (int i = 0; i < items.Count; i++)
            {
                var arrow = _listArrows[i];
                
                arrow.gameObject.SetActive(true);
                arrow.SetPosition(items[i].transform.position + plus);
                arrow.Animator.SetTrigger(((int) _currentTutorial.PositionAnimationArrow).ToString("f0"));
            }
        }

        /// <summary>
        /// Variant for UI targets: the item's transform position is treated as a screen point and
        /// turned into a world point with Camera.main before the offset is added. These arrows are
        /// not tracked either.
        /// </summary>
        private void CalculateSetArrowToObjectUI<T>() where T : MonoBehaviour
        {
            var items = FindObjectsOfType<T>().ToList();

            var plus = GetPlusDirection(_currentTutorial.PositionAnimationArrow);

            for (int i = 0; i < items.Count; i++)
            {
                var arrow = _listArrows[i];
                
                arrow.gameObject.SetActive(true);
                arrow.SetPosition(Camera.main.ScreenToWorldPoint(items[i].transform.position) + plus);
                arrow.Animator.SetTrigger(((int) _currentTutorial.PositionAnimationArrow).ToString("f0"));
   
            }
        }

        /// <summary>
        /// True when the active profile's persistent "tutorial" count is 0; ShowTutorial then only
        /// resumes the level instead of showing anything.
        /// </summary>
        private bool IsTutorFalse()
        {
            return SceneSingleton<ProfileManager>.Instance.GetActiveProfile<PiratesPlayerProfile>().GetPersistentResourceCount("tutorial") == 0;
        }

        /// <summary>
        /// Offset added to the target position: Down gives +1 on Y, Up gives -1 on Y, Right gives
        /// +1 on X and Left gives -1 on X; any other value throws.
        /// </summary>
        private Vector3 GetPlusDirection(PositionAnimationArrow positionAnimationArrow)
        {
            switch (positionAnimationArrow)
            {
                case PositionAnimationArrow.Down:
                    return Vector3.up;
                case PositionAnimationArrow.Up:
                    return Vector3.down;
                case PositionAnimationArrow.Right:
                    return Vector3.right;
                case PositionAnimationArrow.Left:
                    return Vector3.left;
                default:
                    throw new ArgumentOutOfRangeException(nameof(positionAnimationArrow), positionAnimationArrow, null);
            }
        }

        /// <summary>
        /// Shows a tutorial the first time its condition event arrives with CurrentCount exactly
        /// equal to NeededCount. The loop stops at the first tutorial that is the event's target,
        /// whether or not that tutorial is shown.
        /// </summary>
        private void OnLevelConditionEvent(LevelConditionEvent levelConditionEvent)
        {
            if (_tutorials.Count == 0) return;
            
            foreach (Tutorial item in _tutorials)
            {
                if (levelConditionEvent.Target == item)
                {
                    if (!_showedTutorials.Contains(item))
                    {
                       
                        if (levelConditionEvent.Target.CurrentCount == levelConditionEvent.Target.NeededCount)
                        { 
                            _showedTutorials.Add(item);
                            ShowTutorial(item);
                        }
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Only TaskComplete events for an arrowed object count. With three arrowed objects, the
        /// third completion removes the last entry and closes the tutorial.
        /// </summary>
        private void OnTaskManagerEvent(TaskInQueueEvent taskInQueueEvent)
        {
            if (taskInQueueEvent.EventSubtype != TaskManagerEventType.TaskComplete || _arrowsByObjects.Count == 0) return;
            
            if (!_arrowsByObjects.ContainsKey(taskInQueueEvent.Target.Target)) return;

            _listArrows[_arrowsByObjects[taskInQueueEvent.Target.Target]].gameObject.SetActive(false);
           
            _arrowsByObjects.Remove(taskInQueueEvent.Target.Target);

            if (_arrowsByObjects.Count == 0)
            {
                HideTutorial();
            }
        }

        /// <summary>
        /// Closes the tutorial only when the completed handler is the current one; events from
        /// other handlers, or from handlers already replaced, are ignored.
        /// </summary>
        private void OnTriggerEvent(TriggerHandlerEvent triggerHandlerEvent)
        {
            if (_triggerHandler == null) return;
            if (_triggerHandler != triggerHandlerEvent.Target) return;
            if (triggerHandlerEvent.EventSubtype != TriggerHandlerEventType.TriggerHandlerComplete) return;
            
            HideTutorial();
        }
        
        /// <summary>
        /// Resets the overlay: hides panels and buttons, zeroes each arrow's rotation before hiding
        /// it, re-enables all level objects, sets Started to true and shows the background.
        /// </summary>
        private void HideContent()
        {
            panelTextDown.gameObject.SetActive(false);
            panelTextUp.gameObject.SetActive(false);
            buttonPanelTextDown.gameObject.SetActive(false);
            buttonPanelTextUp.gameObject.SetActive(false);
            foreach (var item in _listArrows)
            {
                var transform = item.transform;
                transform.eulerAngles = Vector3.zero;
                transform.gameObject.SetActive(false);
            }
            
            var levelObjects = SceneSingleton<Belmera.Game.Level.Level>.Instance.GetLevelObject();

            for (int i = 0; i < levelObjects.Count; i++)
            {
                levelObjects[i].CalculateEnable(true);
            }

            Belmera.Game.Level.Level.Instance.Started = true;
            
            _background.gameObject.SetActive(true);
        }
        
        /// <summary>
        /// Scales the panel from zero to one over 0.25 s of unscaled time, so it animates even when
        /// Time.timeScale is 0. With 0.1 s frames the ratio goes 0.4, 0.8, 1.2, and Lerp clamps the
        /// last value to full scale.
        /// </summary>
        private System.Collections.IEnumerator OpenCloseWindow(GameObject gameObject)
        {
            float time = 0;
            float timeTransform = 0.25f;
            while (time < timeTransform)
            {
                time += Time.unscaledDeltaTime;

                gameObject.transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, time / timeTransform);
                
                yield return null;
            }
        }
    }
}
