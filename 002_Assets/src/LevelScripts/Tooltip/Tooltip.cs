/*
 * Shows a level tooltip beside a hovered level object, or a timed warning when an object cannot be
 * reached or lacks resources. Mouse events from the event manager drive Show and Hide. The warning
 * paths run as a coroutine held in _notPath; it hides itself after 1.5 seconds and is not
 * dismissed on mouse-out. Each display instantiates ToolTipContainer rows under imageBack and
 * records them in _listToolTipContainer so Hide can destroy them. FollowObject pins the panel to a
 * clamped point kept in _savePoint until the panel is deactivated.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Belmera.Common.Events;
using Belmera.Common.Localization;
using Belmera.Game.LevelObject;
using Belmera.Game.Level;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;

namespace Level
{
    public class Tooltip : SceneSingleton<Tooltip>
    {
        [SerializeField] ToolTipContainer toolTipContainer;
        [SerializeField] Image imageBack;
        [SerializeField] Sprite normalBack;
        [SerializeField] Sprite noResourceBack;

        [SerializeField] Color colorNormal;
        [SerializeField] Color colorGreen;
        [SerializeField] Color colorRed;

        [SerializeField, LocalizationKey]
        string keyLocalizationNotPath = string.Empty;
        [SerializeField, LocalizationKey]
        string keyLocalizationNotResource = string.Empty;

        Coroutine _hideCoroutine = null;
        Transform _targetTransform = null;
        Coroutine _showing = null;
        List<ToolTipContainer> _listToolTipContainer = null;
        /// <summary>
        /// Holds the running warning coroutine, or null. While it is set, mouse-out does not hide
        /// the tooltip, and mouse-over cancels the warning.
        /// </summary>
        Coroutine _notPath = null;
        /// <summary>
        /// Starts as the target's world position. FollowObject copies it to the panel on every
        /// frame.
        /// </summary>
        Vector2 _savePoint = Vector2.zero;

        protected override void OnDestroy()
        {
            // The null-conditional call lets teardown finish even when no event manager instance
            // is left.
            EventManager.Instance?.RemoveEventListener<LevelMouseEvent>(OnLevelMouseEvent);
            base.OnDestroy();
        }

        protected override void Init()
        {
            EventManager.Instance.AddEventListener<LevelMouseEvent>(OnLevelMouseEvent);

            _listToolTipContainer = new List<ToolTipContainer>();
        }

        public void NotResourceToolTip(LevelObject levelObject, Task task)
        {
            // Clears any hover tooltip first. Only one warning runs at a time: a previous warning
            // is stopped before the new coroutine starts.
            Hide();
            if (_notPath != null)
            {
                StopCoroutine(_notPath);
            }

            // Switches to the no-resource background. NotPathToolTip leaves the current sprite in
            // place.
            imageBack.sprite = noResourceBack;
            _notPath = StartCoroutine(NotPath(levelObject, keyLocalizationNotResource, task));
        }

        public void NotPathToolTip(LevelObject levelObject)
        {
            Hide();
            if (_notPath != null)
            {
                StopCoroutine(_notPath);
            }
            _notPath = StartCoroutine(NotPath(levelObject, keyLocalizationNotPath));
        }

        public void ShowComponent(string stringLocalization, Transform point)
        {
            // Shows one line that is already localized, at a transform's position. Unlike Show, it
            // does not call Hide first, so the line is added to any rows already present, and it
            // has no timeout.
            imageBack.sprite = normalBack;
            imageBack.gameObject.SetActive(true);
            _savePoint = point.position;
            StartCoroutine(FollowObject());
            ToolTipContainer containerName = Instantiate(toolTipContainer, imageBack.transform);
            containerName.SetText(stringLocalization, colorNormal);
            _listToolTipContainer.Add(containerName);
        }
        /// <summary>
        /// Вызывается когда нужно скрыть тултип
        /// </summary>
        public void Hide()
        {
            // Destroys every row, hides the panel and resets the saved point. Because the panel is
            // now inactive, any FollowObject loop ends on its next frame.
            for (int i = 0; i < _listToolTipContainer.Count; i++)
            {
                Destroy(_listToolTipContainer[i].gameObject);
            }
            _listToolTipContainer.Clear();
            imageBack.gameObject.SetActive(false);
            _savePoint = Vector3.zero;
        }
        /// <summary>
        /// The warning coroutine shows the localized message. When a task is given, it also shows
        /// the amount of each cost resource the player lacks. It then hides itself after 1.5
        /// seconds and clears _notPath.
        /// </summary>
        IEnumerator NotPath(LevelObject levelObject, string keyLocalization, Task task = null)
        {
            _savePoint = levelObject.transform.position;
            StartCoroutine(FollowObject());
            imageBack.gameObject.SetActive(true);
            ToolTipContainer containerName = Instantiate(toolTipContainer, imageBack.transform);
            containerName.SetText(LocalizationManager.Instance.GetString(keyLocalization), colorNormal);
            _listToolTipContainer.Add(containerName);
            if (task != null)
            {
                ToolTipContainer containerCost = Instantiate(toolTipContainer, imageBack.transform);
                _listToolTipContainer.Add(containerCost);
                for (int i = 0; i < task.CurrentTaskCosts.Count; i++)
                {
                    // Stock minus cost; a negative value is a shortfall. Example: holding 3
                    // against a cost of 5 gives -2, which is shown as 2. Costs that are already
                    // covered add nothing to the row.
                    float countResource = Belmera.Game.Level.Level.Instance.GetResourceCount(task.CurrentTaskCosts[i].Resource) - task.CurrentTaskCosts[i].ResourceCount;
                    if (countResource < 0)
                    {
                        containerCost.SetImage(task.CurrentTaskCosts[i].Resource.SpriteResource);
                        containerCost.SetText(Mathf.Abs(countResource).ToString("f0"), colorNormal);
                    }
                }
            }
            yield return new WaitForSeconds(1.5f);
            Hide();
            // Clearing _notPath after hiding lets mouse-out hide tooltips again.
            _notPath = null;
        }
        /// <summary>
        /// Сбор и отображение информации на tooltip
        /// </summary>
        /// <param name="levelObject"></param>
        void Show(LevelObject levelObject)
        {
            // Only the first task of the object's current state is shown. A missing state, an
            // empty task list or a null first task returns without touching the tooltip.
            if (levelObject.CurrentState == null)
            {
                return;
            }

            if (levelObject.CurrentState.Tasks.Count < 1)
            {
                return;
            }
            Task task = levelObject.CurrentState.Tasks.First();
            if (task == null)
            {
                return;
            }

            imageBack.sprite = normalBack;
            imageBack.gameObject.SetActive(true);
            _savePoint = levelObject.transform.position;
            StartCoroutine(FollowObject());
            ToolTipContainer containerName = Instantiate(toolTipContainer, imageBack.transform);
            containerName.SetText(LocalizationManager.Instance.GetString(task.TaskDescription), colorNormal);
            _listToolTipContainer.Add(containerName);
            // The cost row shows one icon and amount for each cost from GetCurrentCosts, skipping
            // worker resources.
            ToolTipContainer containerCost = Instantiate(toolTipContainer, imageBack.transform);
            _listToolTipContainer.Add(containerCost);
            List<TaskCost> taskCosts = task.GetCurrentCosts(levelObject).ToList();
            for (int i = 0; i < taskCosts.Count; i++)
            {
                if (taskCosts[i].Resource is Belmera.Game.Resources.WorkerResource)
                {
                    continue;
                }
                containerCost.SetImage(taskCosts[i].Resource.SpriteResource);
                containerCost.SetText(taskCosts[i].ResourceCount.ToString("f0"), colorNormal);
            }

            // The earning row is drawn in green. It lists the resources the work component yields
            // for the state the object reaches after this task. Each entry that has a sprite is
            // shown as a plus sign, its icon and its amount.
            ToolTipContainer containerEarning = Instantiate(toolTipContainer, imageBack.transform);
            _listToolTipContainer.Add(containerEarning);
            var workComponent = levelObject.GetComponent<Belmera.Game.LevelObject.Components.Work.WorkComponent>();
            var resForWork = levelObject.GetComponent<ResourceToWork>();
            if (workComponent != null)
            {
                var inCome = workComponent.GetResourcesForWorker(levelObject.GetStateNameAfterTask(null, task));

                if (inCome != null && inCome.Any())
                {
                    foreach(var resourceValue in inCome)
                    {
                        if (resourceValue.Resource.SpriteResource != null)
                        {
                            containerEarning.SetText("+", colorGreen);
                            containerEarning.SetImage(resourceValue.Resource.SpriteResource);
                            containerEarning.SetText(resourceValue.Amount.ToString("f0"), colorGreen);
                        }
                    }
                    
                }
                else if (resForWork != null)
                {
                    // When the work component reports no income, the ResourceToWork amount is
                    // shown multiplied by six. Without a work component, the earning row stays
                    // empty.
                    containerEarning.SetText("+", colorGreen);
                    containerEarning.SetImage(resForWork.ResourceValue.Resource.SpriteResource);
                    containerEarning.SetText((resForWork.ResourceValue.Amount * 6).ToString("f0"), colorGreen);
                }
            }
        }
        /// <summary>
        /// Следящий за объектом таймер
        /// </summary>
        /// <returns></returns>
        IEnumerator FollowObject()
        {
            // Clamping happens once, using the screen point of the saved world position and the
            // panel's size. _savePoint is passed by ref, so the limiter can replace it with the
            // clamped position.
            ScreenLimiterUI.Instance.CalculatePositionLimiter(imageBack.transform, Camera.main.WorldToScreenPoint(_savePoint), imageBack.rectTransform.rect.width, imageBack.rectTransform.rect.height, ref _savePoint);
            // The do-while places the panel at least once, then repeats every frame while the
            // panel is active and enabled, so Hide ends the loop.
            do
            {
                imageBack.transform.position = _savePoint;
                yield return null;
            }
            while (imageBack.isActiveAndEnabled);
        }

        void OnLevelMouseEvent(LevelMouseEvent levelMouseEvent)
        {
            // Events are ignored until the level has started. WinMenuLevel clears Started, which
            // also stops hover tooltips.
            if (!Belmera.Game.Level.Level.Instance.Started)
            {
                return;
            }

            var levelObject = levelMouseEvent.Target as LevelObject;
            if (levelObject != null)
            {
                if (levelMouseEvent.EventSubtype == LevelMouseEventType.MouseOver)
                {
                    // Hovering cancels a running warning so the hover tooltip can replace it.
                    if (_notPath != null)
                    {
                        Hide();
                        StopCoroutine(_notPath);
                        _notPath = null;
                    }

                    Show(levelObject);
                }
                else
                {
                    // Any other mouse event subtype hides the hover tooltip, but a running warning
                    // is left to expire on its own.
                    if (_notPath == null)
                    {
                        Hide();
                    }
                }
            }
        }
    }
}
