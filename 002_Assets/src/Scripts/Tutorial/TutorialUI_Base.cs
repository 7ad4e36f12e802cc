/*
 * Drives a scene's step-by-step tutorial overlay. At start it collects the child arrow markers,
 * starts every tutorial condition from the level config listening, and subscribes to
 * level-condition, task-queue and trigger events. When a tutorial condition reaches its needed
 * count, that tutorial is shown once: a text panel opens with a scale-in animation, subclasses
 * point arrows at targets, and an optional close trigger is started. The tutorial hides when its
 * close trigger completes, or, for arrows placed on level objects, when a task completes on the
 * last of them. Hiding dispatches a Hide event with the tutorial's index and restores panels,
 * arrows and level objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Events;
using Belmera.Common.Triggers;
using Profile;
using Belmera.Common.Audio;
using Belmera.Game.LevelObject;
using Belmera.Game.Resources;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using Belmera.Common.Profiles;
using Belmera.Game.Level;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = System.Object;

namespace Level.Tutorial
{
    /// <summary>
    /// Scene singleton base for the per-level tutorial screens; subclasses override ShowTutorial to
    /// choose targets by the current tutorial's CountIndex and share the state below.
    /// </summary>
    public class TutorialUI_Base : SceneSingleton<TutorialUI_Base>
    {
        [SerializeField] protected Image panelTextDown;
        [SerializeField] protected Button buttonPanelTextDown;

        [SerializeField] protected Image panelTextUp;
        [SerializeField] protected Button buttonPanelTextUp;
        
        [SerializeField] protected AudioData sound;

        /// <summary>
        /// Pool of arrow markers found among this object's children in Init; arrows are handed out
        /// by index, so the i-th target always uses the i-th arrow.
        /// </summary>
        protected List<Arrow> _listArrows;
        protected Tutorial _currentTutorial;

        /// <summary>
        /// Level objects chosen by a subclass for the current step; the non-generic
        /// CalculateSetArrowToObject points one arrow at each.
        /// </summary>
        protected List<LevelObject> _levelObjects;
        /// <summary>
        /// Tutorials already shown in this scene, so a condition that reaches its count again is
        /// not shown a second time.
        /// </summary>
        protected List<Tutorial> _showedTutorials;
        /// <summary>
        /// Maps each level object that has an arrow to that arrow's index in _listArrows; it is
        /// filled only by the non-generic CalculateSetArrowToObject and drained by
        /// OnTaskManagerEvent, which hides the tutorial once the map is empty.
        /// </summary>
        protected Dictionary<LevelObject, int> _arrowsByObjects;
        
        /// <summary>
        /// Handler of the current tutorial's close trigger; OnTriggerEvent matches incoming events
        /// against this exact instance.
        /// </summary>
        protected ITriggerHandler _triggerHandler;
        
        /// <summary>
        /// Tutorial conditions from the level config, in config order; their positions are the
        /// indices sent with TutorialEvent.
        /// </summary>
        protected List<LevelCondition> _tutorials;

        protected override void OnDestroy()
        {
            base.OnDestroy();
            
            // Null-conditional access lets teardown go on when the event manager is already gone;
            // each tutorial is then stopped, matching the StartListen calls in Init.
            EventManager.Instance?.RemoveEventListener<LevelConditionEvent>(OnLevelConditionEvent);
            EventManager.Instance?.RemoveEventListener<TriggerHandlerEvent>(OnTriggerEvent);
            EventManager.Instance?.RemoveEventListener<TaskInQueueEvent>(OnTaskManagerEvent);

            foreach (var tutorial in _tutorials)
            {
                ((Tutorial) tutorial).StopListen();
            }
        }

        protected override void Init()
        {
            _tutorials = new List<LevelCondition>();
            _listArrows = new List<Arrow>();
            _showedTutorials = new List<Tutorial>();
            _levelObjects = new List<LevelObject>();
            _arrowsByObjects = new Dictionary<LevelObject, int>();
            
            EventManager.Instance.AddEventListener<LevelConditionEvent>(OnLevelConditionEvent);
            EventManager.Instance.AddEventListener<TaskInQueueEvent>(OnTaskManagerEvent);
            EventManager.Instance.AddEventListener<TriggerHandlerEvent>(OnTriggerEvent);

            // GetComponentsInChildren without arguments returns only active children, so an arrow
            // must be active in the scene to join the pool; every arrow is then hidden until a
            // step places it.
            var arrows = GetComponentsInChildren<Arrow>();
            foreach (var arrow in arrows)
            {
                _listArrows.Add(arrow);
                arrow.gameObject.SetActive(false);
            }

            // The explicit casts here and in OnDestroy expect every configured condition to be a
            // Tutorial.
            _tutorials = Belmera.Game.Level.Level.Instance.LevelConfig.Tutorials.ToList();
            foreach (var tutorial in _tutorials)
            {
                ((Tutorial) tutorial).StartListen();
            }

            // HideContent also re-enables every level object, so Level.Instance must already exist
            // when Init runs.
            HideContent();
        }

        /// <summary>
        /// Does nothing when no tutorial is showing; otherwise it clears the overlay, stops the
        /// close trigger and reports which tutorial was hidden.
        /// </summary>
        public virtual void HideTutorial()
        {
            if(_currentTutorial == null)
                return;
            
            HideContent();

            if (_triggerHandler != null)
            {
                _triggerHandler.Stop();
                _triggerHandler = null;
            }

            var hidedTutorial = _currentTutorial;

            _currentTutorial = null;
            // index ends at the hidden tutorial's position in _tutorials: for the third entry it
            // counts 0, 1, 2 and breaks at 2; with an empty list it stays -1.
            var index = -1;
            foreach (var condition in _tutorials)
            {
                index++;
                if (condition == hidedTutorial)
                {
                    break;
                }
            }
            
            EventManager.Instance.DispatchEvent(new TutorialEvent(TutorialEventType.Hide, index));

            if (Belmera.Game.Level.Level.Instance != null)
            {
                Belmera.Game.Level.Level.Instance.IgnoreMouse = false;
            }
        }

        /// <summary>
        /// Base part of showing a tutorial: it resets the overlay and the arrow map, then, only
        /// while the profile's persistent "tutorial" count is nonzero, records the tutorial as
        /// current, opens its text panel and starts its close trigger. Subclasses call it first and
        /// then place arrows.
        /// </summary>
        protected virtual void ShowTutorial(Tutorial tutorial)
        {
            if (Belmera.Game.Level.Level.Instance == null)
            {
                return;
            }
            
            HideContent();
            // Clearing the map before the early return below means arrows from an earlier step no
            // longer close anything.
            _arrowsByObjects.Clear();

            // When the count is 0, _currentTutorial and Started are left unchanged, so subclasses
            // repeat this check before they use _currentTutorial.
            if (SceneSingleton<ProfileManager>.Instance.GetActiveProfile<PiratesPlayerProfile>()
                    .GetPersistentResourceCount("tutorial") == 0)
            {
                return;
            }
            
            // Started is cleared while a tutorial shows; several subclass steps set it back to
            // true where the player must act in the level.
            Belmera.Game.Level.Level.Instance.Started = false;
          
            _currentTutorial = tutorial;
            
            // If Text is String.Empty the switch is skipped and everything stays hidden by
            // HideContent. The scale-in coroutine runs on this component, so starting it before
            // the panel is activated still animates the panel. The Button cases also show that
            // panel's button, and None hides both panels and both buttons.
            if (_currentTutorial.Text != String.Empty)
            {
                switch (_currentTutorial.PositionTextPanel)
                {
                    case PositionTextPanel.Down:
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
                        // An unknown value throws after _currentTutorial has been set and Started
                        // cleared, so no close trigger is started for it.
                        throw new ArgumentOutOfRangeException();
                }
            }

            // Any earlier handler is stopped first so only one close trigger is live; a tutorial
            // without CloseTrigger closes only through arrow tasks or a direct HideTutorial call.
            _triggerHandler?.Stop();
            _triggerHandler = null;
            if (tutorial.CloseTrigger != null)
            {
                _triggerHandler = tutorial.CloseTrigger.GetHandler();
                _triggerHandler.Start();
            }
        }

        /// <summary>
        /// Points arrow i at _levelObjects[i], offset by GetPlusDirection, fires the animator
        /// trigger named after the arrow enum's integer value (a value of 2 gives "2"), and records
        /// the pair in _arrowsByObjects. It needs at least as many pooled arrows as objects, and
        /// each object may appear once, since Dictionary.Add throws on a repeated key.
        /// </summary>
        protected void CalculateSetArrowToObject()
        {
            var position = GetPlusDirection(_currentTutorial.PositionAnimationArrow);

            if (_levelObjects.Count > 0)
            {
                for (int i = 0; i < _levelObjects.Count; i++)
                {
                    var currentArrow = _listArrows[i];
                        
                    currentArrow.gameObject.SetActive(true);
                    currentArrow.SetPosition(_levelObjects[i].transform.position + position);
                    currentArrow.Animator.SetTrigger(((int) _currentTutorial.PositionAnimationArrow).ToString("f0"));
                    
                    _arrowsByObjects.Add(_levelObjects[i],i);
                }
            }
        }

        /// <summary>
        /// Same placement for every active scene object of type T, but no pairs are recorded, so
        /// these arrows are not removed by task completion.
        /// </summary>
        protected void CalculateSetArrowToObject<T>() where T : MonoBehaviour
        {
            var targets = FindObjectsOfType<T>().ToList();

            var position = GetPlusDirection(_currentTutorial.PositionAnimationArrow);
            for (int i = 0; i < targets.Count; i++)
            {
                var arrow = _listArrows[i];
                arrow.gameObject.SetActive(true);
                arrow.SetPosition(targets[i].transform.position + position);
                arrow.Animator.SetTrigger(((int) _currentTutorial.PositionAnimationArrow).ToString("f0"));
            }
        }
        
        /// <summary>
        /// For UI targets the transform position is treated as screen coordinates and converted
        /// with Camera.main.ScreenToWorldPoint before the offset is added.
        /// </summary>
        protected void CalculateSetArrowToObjectUI<T>() where T : MonoBehaviour
        {
            var targets = FindObjectsOfType<T>().ToList();

            var position = GetPlusDirection(_currentTutorial.PositionAnimationArrow);
            for (int i = 0; i < targets.Count; i++)
            {
                var arrow = _listArrows[i];
                arrow.gameObject.SetActive(true);
                arrow.SetPosition(Camera.main.ScreenToWorldPoint(targets[i].transform.position) + position);
                arrow.Animator.SetTrigger(((int) _currentTutorial.PositionAnimationArrow).ToString("f0"));
            }
        }

        /// <summary>
        /// True when the profile's persistent "tutorial" count is 0, the same test that makes
        /// ShowTutorial skip showing.
        /// </summary>
        protected bool IsTutorFalse()
        {
            return SceneSingleton<ProfileManager>.Instance.GetActiveProfile<PiratesPlayerProfile>()
                   .GetPersistentResourceCount("tutorial") == 0;
        }
        
        /// <summary>
        /// Offset from the target to its arrow: Down gives +1 on y and Up gives -1, so a Down arrow
        /// for a target at (3, 2, 0) sits at (3, 3, 0); Right and Left give +1 and -1 on x, and any
        /// other value throws.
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

        #region Listeners

        /// <summary>
        /// Shows the tutorial whose condition raised the event, once, and only when CurrentCount
        /// equals NeededCount exactly; the loop stops at the first matching unshown tutorial
        /// whether or not it is shown.
        /// </summary>
        private void OnLevelConditionEvent(LevelConditionEvent levelConditionEvent)
        {
            if (_tutorials.Count == 0)
            {
                return;
            }

            foreach (Tutorial tutorial in _tutorials)
            {
                if (levelConditionEvent.Target == tutorial && !_showedTutorials.Contains(tutorial))
                {
                    if (levelConditionEvent.Target.CurrentCount == levelConditionEvent.Target.NeededCount)
                    {
                        _showedTutorials.Add(tutorial);
                        ShowTutorial(tutorial);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Reacts only to TaskComplete on an object that has a recorded arrow: that arrow is hidden
        /// and unmapped, and after the last one the tutorial hides. With arrows on objects A and B,
        /// completing A's task hides A's arrow, and completing B's then calls HideTutorial.
        /// </summary>
        private void OnTaskManagerEvent(TaskInQueueEvent taskInQueueEvent)
        {
            if(taskInQueueEvent.EventSubtype != TaskManagerEventType.TaskComplete || _arrowsByObjects.Count == 0)
                return;

            if (!_arrowsByObjects.ContainsKey(taskInQueueEvent.Target.Target))
            {
                return;
            }

            _listArrows[_arrowsByObjects[taskInQueueEvent.Target.Target]].gameObject.SetActive(false);
            _arrowsByObjects.Remove(taskInQueueEvent.Target.Target);
            
            if (_arrowsByObjects.Count == 0)
                HideTutorial();
        }
        
        /// <summary>
        /// Hides the tutorial only when the event comes from the current close-trigger handler and
        /// reports completion; events from any other handler are ignored.
        /// </summary>
        private void OnTriggerEvent(TriggerHandlerEvent triggerHandlerEvent)
        {
            if(_triggerHandler == null)
                return;

            if (_triggerHandler != triggerHandlerEvent.Target)
                return;
            
            if(triggerHandlerEvent.EventSubtype != TriggerHandlerEventType.TriggerHandlerComplete)
                return;
            
            HideTutorial();
        }

        #endregion

        #region Utilities
        
        /// <summary>
        /// Resets the overlay: hides both panels and buttons, sets every pooled arrow back to zero
        /// rotation and hides it, and re-enables each level object that a step may have disabled.
        /// </summary>
        private void HideContent()
        {
            panelTextDown.gameObject.SetActive(false);
            panelTextUp.gameObject.SetActive(false);
            buttonPanelTextDown.gameObject.SetActive(false);
            buttonPanelTextUp.gameObject.SetActive(false);

            foreach (var arrow in _listArrows)
            {
                arrow.transform.eulerAngles = Vector3.zero;
                arrow.gameObject.SetActive(false);
            }
                
            var levelObjects = Belmera.Game.Level.Level.Instance.GetLevelObject();

            for (int i = 0; i < levelObjects.Count; i++)
            {
                levelObjects[i].CalculateEnable(true);
            }
        }

        #endregion
        
        #region Animations
        
        /// <summary>
        /// Scales the window from zero to full size over 0.25 s of unscaled time, so it also runs
        /// while Time.timeScale is 0. After 0.1 s the scale is 0.4, and the last frame, where time
        /// may pass 0.25, lands on full size because Vector3.Lerp clamps t.
        /// </summary>
        IEnumerator OpenCloseWindow(GameObject window)
        {
            var time = 0f;
            var duration = 0.25f;
            
            while (time < duration)
            {
                time += Time.unscaledDeltaTime;
                window.transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one,  time / duration);
                yield return null;
            }
        }

        #endregion
    }
}
