/*
 * Runs one level scene. It tracks enabled level objects from events and keeps per-level resource
 * amounts with upper limits, while persistent resources go to the player profile. It holds active
 * bonuses and advances level time scaled by speed bonuses. Each frame it turns the cursor position
 * into mouse over, out, down and up events for the highest-priority handler. Win or loss is
 * decided when a condition from the config's win or loose list reports Complete. In cheat builds,
 * an IMGUI menu changes game speed and adds resources.
 */
using System.Collections.Generic;
using System.Linq;
using Belmera.Common;
using Belmera.Common.Events;
using Belmera.Common.Profiles;
using Belmera.Game.Bonuses;
using Belmera.Game.LevelObject;
using Belmera.Game.TaskManagement;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Belmera.Game.Level
{
    public abstract class Level : SceneSingleton<Level>
    {
        #region Inspector Fields
    
        /// <summary>
        /// Gives the starting resources, the win and loose conditions, the restricted tasks and the
        /// cheat resource names. Init calls Start on it and OnDestroy calls Stop.
        /// </summary>
        [SerializeField] private LevelConfig _levelConfig;
        [SerializeField] private global::Level.ResourceShop resourceShop;

        #endregion

        #region Fields

        private bool _started;
        /// <summary>
        /// Once set by a win or a loss, Update does nothing more: no level time and no mouse
        /// events.
        /// </summary>
        private bool _complete;
        private bool _paused;
        private bool _ignoreMouse;

        private HashSet<LevelObject.LevelObject> _levelObjects;
        private HashSet<Bonus> _bonuses;
        /// <summary>
        /// The handler that last got MouseOver. Each frame it is compared with the new top hit, so
        /// MouseOut and MouseOver are sent only on a change.
        /// </summary>
        private IOnLevelMouseHandler _activeMouseHandler;

        /// <summary>
        /// A per-frame cache from collider to handler. A null value marks a collider with no
        /// handler. It is cleared after each raycast pass.
        /// </summary>
        private Dictionary<Collider2D, IOnLevelMouseHandler> _onLevelMouseHandlerByCollider;
        /// <summary>
        /// Holds the amounts of non-persistent resources. EntryPrice serves as the upper limit for
        /// Amount.
        /// </summary>
        private List<LimitedResourceValue> _onLevelResources;

        #endregion Fields
    
        #region Properties

        public global::Level.ResourceShop ResourceShop => resourceShop;

        public bool IgnoreMouse
        {
            get => _ignoreMouse;
            set => _ignoreMouse = value;
        }

        public float CurrentLevelTime { get; private set; }
        
        public bool Complete => _complete;
    
        public bool Started
        {
            get => _started;
            set
            {
                // Setting true dispatches LevelStarted every time, even if the level had already
                // started.
                _started = value;
                if( _started) 
                    SceneSingleton<EventManager>.Instance.DispatchEvent(new LevelEvent(LevelEventType.LevelStarted));
            } 
        }


        public bool Paused
        {
            get => _paused;
            set
            {
                // Pausing sets the global time scale to 0 and pauses audio. Unpausing forces the
                // scale back to 1, which overrides any cheat speed until CheckCheatSpeed runs
                // again.
                AudioListener.pause = value;
                _paused = value;
                Time.timeScale = _paused ? 0f : 1f;
                SceneSingleton<EventManager>.Instance.DispatchEvent(new LevelEvent(_paused ? LevelEventType.LevelPaused : LevelEventType.LevelUnPaused));
            }
        }

        public LevelConfig LevelConfig => _levelConfig;

        #endregion

        #region MonoBehaviour

        protected override void Init()
        {
            CurrentLevelTime = 0;

            _onLevelMouseHandlerByCollider = new Dictionary<Collider2D, IOnLevelMouseHandler>();
            _levelObjects = new HashSet<LevelObject.LevelObject>();
            _bonuses = new HashSet<Bonus>();
            
            SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnLevelObjectEvent);
            SceneSingleton<EventManager>.Instance.AddEventListener<LevelConditionEvent>(OnLevelConditionEvent);

            _onLevelResources = new List<LimitedResourceValue>();
            foreach (var levelConfigOnLevelResource in _levelConfig.OnLevelResources)
            {
                // Builds new value objects from the config entries, so amount and limit changes
                // during play don't touch the config's own entries.
                var newLevelResource = new LimitedResourceValue
                {
                    EntryPrice = levelConfigOnLevelResource.EntryPrice, 
                    Amount = levelConfigOnLevelResource.Amount,
                    Resource = levelConfigOnLevelResource.Resource
                };
                _onLevelResources.Add(newLevelResource);
            }
            if (!_levelConfig.ResourcesAreLimited)
            {
                foreach (var onLevelResource in _onLevelResources)
                {
                    // Without limits the cap is int.MaxValue, so ModifyResourceCount in effect
                    // only floors amounts at 0.
                    onLevelResource.EntryPrice = int.MaxValue;
                }
            }
            _levelConfig.Start();
            if (Debug.isDebugBuild)
            {
                // The value is discarded; only the side effect of reading the TimingDebugger
                // instance in debug builds is wanted.
                _ = SceneSingleton<TimingDebugger>.Instance;
            }
        }

        protected override void OnDestroy()
        {
            // The EventManager may already be gone when the scene unloads, so the listeners are
            // removed only if it still exists.
            if (SceneSingleton<EventManager>.Instance != null)
            {
                SceneSingleton<EventManager>.Instance.RemoveEventListener<LevelObjectEvent>(OnLevelObjectEvent);
                SceneSingleton<EventManager>.Instance.RemoveEventListener<LevelConditionEvent>(OnLevelConditionEvent);
            }

            // Time.timeScale is global and outlives the scene, so a paused or cheat-sped level
            // would otherwise leave the next scene at that speed.
            Time.timeScale = 1f;
            _levelConfig.Stop();
            base.OnDestroy();
        }

        private void OnLevelObjectEvent(LevelObjectEvent levelObjectEvent)
        {
            // Enabled adds the target and Disabled removes it, each only when that changes the
            // set. Other subtypes are ignored.
            if (levelObjectEvent.EventSubtype == LevelObjectEventType.Enabled
                && !_levelObjects.Contains(levelObjectEvent.Target))
            {
                _levelObjects.Add(levelObjectEvent.Target);
                return;
            }

            if (levelObjectEvent.EventSubtype == LevelObjectEventType.Disabled
                && _levelObjects.Contains(levelObjectEvent.Target))
            {
                _levelObjects.Remove(levelObjectEvent.Target);
            }
        }

        private void OnLevelConditionEvent(LevelConditionEvent levelConditionEvent)
        {
            if (levelConditionEvent.EventSubtype != LevelConditionEventType.Complete)
                return;
            if (_levelConfig.WinConditions.Contains(levelConditionEvent.Target))
            {
                // Every win condition must be complete. For example, with three win conditions and
                // two complete, the third completing is what dispatches LevelComplete. A condition
                // found in the win list is never checked against the loose list.
                if (_levelConfig.WinConditions.Any(levelGoal => !levelGoal.IsComplete)) return;
                _complete = true;
                SceneSingleton<EventManager>.Instance.DispatchEvent(new LevelEvent(LevelEventType.LevelComplete));
                return;
            }
            // A single loose condition completing fails the level.
            if (_levelConfig.LooseConditions.Contains(levelConditionEvent.Target))
            {
                SceneSingleton<EventManager>.Instance.DispatchEvent(new LevelEvent(LevelEventType.LevelFailed));
                _complete = true;
            }
        }
        
        public bool IsTaskAllowed(Task task)
        {
            // A null restriction list allows every task.
            return _levelConfig.RestrictedTasks == null || !_levelConfig.RestrictedTasks.Contains(task);
        }

        #endregion

        #region Resources
    
        public float GetResourceCount(Resource resource)
        {
            // Persistent resources are read from the active profile. Any other resource comes from
            // the level list, where an unknown resource is added with amount 0.
            return resource.Persistent
                ? SceneSingleton<ProfileManager>.Instance.GetActiveProfile<PlayerProfile>()
                    .GetPersistentResourceCount(resource.name)
                : GetLevelResource(resource).Amount;
        }

        public int GetResourceLimit(Resource resource)
        {
            // A resource not in the config gets an entry here with limit int.MaxValue.
            return GetLevelResource(resource).EntryPrice;
        }

        public void ModifyResourceLimit(Resource resource, int limitModifier)
        {
            LimitedResourceValue levelResource = GetLevelResource(resource);
            // The sum is done in long so it can't wrap around. For example, int.MaxValue + 5
            // clamps to int.MaxValue, and 3 + (-10) clamps to 0.
            levelResource.EntryPrice = (int) System.Math.Clamp((long) levelResource.EntryPrice + limitModifier, 0, int.MaxValue);
            SceneSingleton<EventManager>.Instance?.DispatchEvent(new ResourceValueEvent(ResourceValueEventType.ResourceLimitChanged,levelResource));
            // Lowering the limit below the current amount cuts the amount down to it and sends a
            // second event. For example, amount 8 with a new limit of 5 gives amount 5.
            if (levelResource.Amount > levelResource.EntryPrice)
            {
                levelResource.Amount = levelResource.EntryPrice;
                SceneSingleton<EventManager>.Instance?.DispatchEvent(new ResourceValueEvent(ResourceValueEventType.ResourceValueChanged, levelResource));
            }
        }

        public void ModifyResourceCount(ResourceValue resourceValue, bool isWork = false)
        {
            ModifyResourceCount(resourceValue.Resource, resourceValue.Amount, isWork);
        }

        public void ModifyResourceCount(Resource resource, float count, bool isWork = false)
        {
            IEnumerable<LevelResourceFreezeBonus> freezeBonuses = GetBonuses<LevelResourceFreezeBonus>();
            // Any affecting freeze bonus that matches the direction cancels the whole change,
            // including the AlsoCanActAs changes below. FreezeAll also blocks a count of 0.
            foreach (var freezeBonus in freezeBonuses)
            {
                if (freezeBonus.IsResourceAffected(resource))
                {
                    if (freezeBonus.FreezeBonusType == LevelResourceFreezeBonusType.FreezeAll) return;
                    if (freezeBonus.FreezeBonusType == LevelResourceFreezeBonusType.FreezeDecrease && count < 0 ) return;
                    if (freezeBonus.FreezeBonusType == LevelResourceFreezeBonusType.FreezeIncrease && count > 0 ) return;
                }
            }

            if (resource.Persistent)
            {
                var persistentResourceCount = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<PlayerProfile>()
                                 .GetPersistentResourceCount(resource.name) + count;
                // A persistent amount is floored at 0 with no upper limit. It is saved straight to
                // the profile, sends no event and never reaches the worker propagation.
                persistentResourceCount = Mathf.Clamp(persistentResourceCount, 0, float.MaxValue);
                SceneSingleton<ProfileManager>.Instance.GetActiveProfile<PlayerProfile>()
                    .SavePersistentResourceCount(resource.name, persistentResourceCount);
                return;
            }

            var levelResource = GetLevelResource(resource);
            // For example, amount 8 with limit 10 becomes 10 for +5 and 0 for -20.
            levelResource.Amount = Mathf.Clamp(levelResource.Amount + count, 0, levelResource.EntryPrice);
            var eventManager = SceneSingleton<EventManager>.Instance;
            if (eventManager != null)
            {
                // When isWork is set, ResourceToWork is sent before ResourceValueChanged.
                if (isWork)
                    eventManager.DispatchEvent(new ResourceValueEvent(ResourceValueEventType.ResourceToWork, levelResource));
                eventManager.DispatchEvent(new ResourceValueEvent(ResourceValueEventType.ResourceValueChanged, levelResource));
            }
            
            var workerResource = resource as WorkerResource;
            if (workerResource == null) return;
            foreach (var workerResourceAlsoCanActAs in workerResource.AlsoCanActAs)
            {
                // Each alternate resource gets the requested count, not the clamped change, and
                // without isWork. Each call passes through the freeze check again. For example,
                // with amount 9, limit 10 and +5, the worker ends at 10 while each alternate still
                // gets +5.
                ModifyResourceCount(workerResourceAlsoCanActAs, count);
            }

        }

        private LimitedResourceValue GetLevelResource(Resource resource)
        {
            // Looks the resource up by reference in a linear search.
            LimitedResourceValue resourceValue = _onLevelResources.FirstOrDefault(onLevelResource=>onLevelResource.Resource==resource);
            if (resourceValue != null)
            {
                return resourceValue;
            }
            // A missing resource is added with amount 0 and no limit, so later calls return this
            // same object.
            resourceValue = new LimitedResourceValue()
            {
                Resource = resource, 
                Amount = 0,
                EntryPrice = int.MaxValue
            };
            _onLevelResources.Add(resourceValue);

            return resourceValue;
        }

        #endregion


        private void Update()
        {
            if (_paused || _complete) return;
            if (_started)
            {
                // The speed modifiers multiply, starting from 1. Two bonuses of 2 and 1.5 give 3,
                // so a 0.1 s frame adds 0.3 s. Time.deltaTime already includes Time.timeScale, so
                // cheat speed adds to this.
                var speed = GetBonuses<LevelTimeSpeedBonus>()
                    .Aggregate(1.0f, (current, levelTimeSpeedBonus) => current * levelTimeSpeedBonus.SpeedModifier);
                CurrentLevelTime += Time.deltaTime * speed;
            }

            if (_ignoreMouse) return;
            // A zero direction and zero distance return every collider overlapping the cursor's
            // world point.
            var hits = Physics2D.RaycastAll(new Vector2(Camera.main.ScreenToWorldPoint(Input.mousePosition).x,
                    Camera.main.ScreenToWorldPoint(Input.mousePosition).y),
                Vector2.zero, 0);
            // Starting at -1 lets a priority-0 handler win. The comparison is strict, so on equal
            // priorities the earlier hit in the array stays.
            int highestSelectablePriority = -1;
            IOnLevelMouseHandler highestSelectableHit = null;
            foreach (var raycastHit2D in hits)
            {
                if (!_onLevelMouseHandlerByCollider.ContainsKey(raycastHit2D.collider))
                {
                    _onLevelMouseHandlerByCollider.Add(raycastHit2D.collider, raycastHit2D.collider.GetComponent<IOnLevelMouseHandler>()); 
                }
                var hit = _onLevelMouseHandlerByCollider[raycastHit2D.collider];
                if(hit!=null)
                {
                    int priority = hit.GetMouseHandlerPriority();
                    if (priority > highestSelectablePriority)
                    {
                        highestSelectablePriority = priority;
                        highestSelectableHit = hit;
                    }
                }
            }
            _onLevelMouseHandlerByCollider.Clear();
            // Over UI, the active handler stays as it was and no click events are sent.
            if(IsPointerOverUIObject()) return;
            if (highestSelectableHit != _activeMouseHandler)
            {
                // MouseOut for the old handler is dispatched before MouseOver for the new one.
                if(_activeMouseHandler!=null)
                    SceneSingleton<EventManager>.Instance.DispatchEvent(
                        new LevelMouseEvent(LevelMouseEventType.MouseOut, _activeMouseHandler));
                if(highestSelectableHit!=null)
                    SceneSingleton<EventManager>.Instance.DispatchEvent(
                        new LevelMouseEvent(LevelMouseEventType.MouseOver, highestSelectableHit));
                _activeMouseHandler = highestSelectableHit;
            }

            if (_activeMouseHandler == null)
                return;
            
            if (Input.GetKeyDown(KeyCode.Mouse0))
            {
                // At this point highestSelectableHit equals _activeMouseHandler, which was set
                // just above.
                SceneSingleton<EventManager>.Instance.DispatchEvent(new LevelMouseEvent(LevelMouseEventType.MouseDown, highestSelectableHit));
            }
            else if (Input.GetKeyUp(KeyCode.Mouse0))
            {
                SceneSingleton<EventManager>.Instance.DispatchEvent(new LevelMouseEvent(LevelMouseEventType.MouseUp, highestSelectableHit));
            }
        }

        public HashSet<LevelObject.LevelObject> LevelObjects => _levelObjects;

        public List<LevelObject.LevelObject> GetLevelObject()
        {
            // Returns a copy, so callers may change it without touching the tracked set.
            return _levelObjects.ToList();
        }

        public int GetLevelObjectsCountByTags(IEnumerable<string> tag)
        {
            int result = 0;
            foreach (var levelObject in _levelObjects)
            {
                if(levelObject.TagCollection.Contains(tag)) result++;
            }
            return result;
        }

        public LevelObject.LevelObject GetLevelObjectByTags(IEnumerable<string> tag)
        {
            foreach (var levelObject in _levelObjects)
            {
                // Returns the first match in the HashSet's enumeration order, which is not
                // defined, or null.
                if(levelObject.TagCollection.Contains(tag)) return levelObject;
            }
            return null;
        }

        public void GetLevelObjectsByTags(IEnumerable<string> tag, ref List<LevelObject.LevelObject> collection)
        {
            // The caller's list is cleared first, so it holds only this call's matches.
            collection.Clear();
            foreach (var levelObject in _levelObjects)
            {
                if(levelObject.TagCollection.Contains(tag)) collection.Add(levelObject);
            }
        }

        public void AddBonus(Bonus bonus)
        {
            switch (bonus)
            {
                case LevelTimeBonus _:
                    // A time bonus is applied at once and never stored, so RemoveBonus has no
                    // effect on it. For example, time 12 minus a bonus of 20 floors at 0.
                    CurrentLevelTime -= (bonus as LevelTimeBonus).BonusTime;
                    if (CurrentLevelTime < 0)
                        CurrentLevelTime = 0;
                    break;
                default:
                    // The HashSet ignores a bonus instance that is already present.
                    _bonuses.Add(bonus);
                    break;
            }
        }

        public void RemoveBonus(Bonus bonus)
        {
            _bonuses.Remove(bonus);
        }

        public IEnumerable<T> GetBonuses<T>() where T : Bonus
        {
            // The result is lazy over the live set, so bonuses must not be added or removed while
            // it is being enumerated.
            return _bonuses.OfType<T>();
        }

        #region Debug

        private enum CheatSpeed
        {
            Slow,
            Normal,
            Fast
        }
        
        private CheatSpeed _debugCheatSpeed = CheatSpeed.Normal;
        private float _lastKeyUpTime;
        private bool _timingDebugShow;
        private bool _debugMenuShow;
        

        private void OnGUI()
        {
            if(!Cheats.Enabled || _paused) return;
            // OnGUI runs several times per frame while GetKeyUp stays true for the whole frame.
            // Time.time doesn't change within a frame, so this check lets one key act once per
            // frame. It also means only the first of several released keys is handled in that
            // frame.
            if (Input.GetKeyUp(KeyCode.W) && _lastKeyUpTime < Time.time)
            {
                _debugMenuShow = !_debugMenuShow;
                _lastKeyUpTime = Time.time;
            }

            if (Input.GetKeyUp(KeyCode.C) && _lastKeyUpTime < Time.time)
            {
                AddAllResources();
                _lastKeyUpTime = Time.time;
            }

            if (Input.GetKeyUp(KeyCode.T) && _lastKeyUpTime < Time.time)
            {
                SceneSingleton<TimingDebugger>.Instance.ShowInfo = !SceneSingleton<TimingDebugger>.Instance.ShowInfo;
                _lastKeyUpTime = Time.time;
            }
            
            if (Input.GetKeyUp(KeyCode.S) && _lastKeyUpTime < Time.time)
            {
                // The S key toggles between Fast and Normal, and from Slow it goes to Fast.
                _debugCheatSpeed = _debugCheatSpeed == CheatSpeed.Fast ? CheatSpeed.Normal : CheatSpeed.Fast;
                CheckCheatSpeed();
                _lastKeyUpTime = Time.time;
            }

            if (!_debugMenuShow)
                return;
            // The window is 200 pixels wide and sits at the top-right corner. A height of 0 lets
            // GUILayout size it to its content.
            GUILayout.Window(1002, new Rect(Screen.width - 200, 0, 200, 0), DrawDebugMenu,"Cheats");
        }

        private void DrawDebugMenu(int id)
        {
            GUILayout.Label("Game speed:");
            _debugCheatSpeed = (CheatSpeed) GUILayout.SelectionGrid((int) _debugCheatSpeed,
                new string[] {"Slow", "Normal", "Fast"},
                3);
            // Runs on every GUI pass while the menu is open, so the chosen speed keeps overwriting
            // Time.timeScale.
            CheckCheatSpeed();
            
            GUILayout.Label("Add resource:");
            foreach (LimitedResourceValue onLevelResource in _onLevelResources)
            {
                // Lists only level resources named in the config's cheat list, including entries
                // made on demand by GetLevelResource.
                if (!_levelConfig.CheatResourcesNames.Contains(onLevelResource.Resource.name)) continue;
                GUILayout.BeginHorizontal();
                GUILayout.Label($"Add {onLevelResource.Resource.name}:");
                if (GUILayout.Button("10"))
                {
                    ModifyResourceCount(onLevelResource.Resource, 10.0f);
                }

                if (GUILayout.Button("100"))
                {
                    ModifyResourceCount(onLevelResource.Resource, 100.0f);
                }

                if (GUILayout.Button("1000"))
                {
                    ModifyResourceCount(onLevelResource.Resource, 1000.0f);
                }
                
                GUILayout.EndHorizontal();
            }

            if (GUILayout.Button("Add 1000 for all"))
            {
                AddAllResources();
            }
            
            if (GUILayout.Button("Close"))
            {
                _debugMenuShow = false;
            }
        }

        private void AddAllResources()
        {
            if (!Cheats.Enabled) return;
            foreach (LimitedResourceValue onLevelResource in _onLevelResources)
            {
                if (onLevelResource == null || onLevelResource.Resource == null) continue;
                // Goes through ModifyResourceCount, so freeze bonuses and limits still apply.
                ModifyResourceCount(onLevelResource.Resource,1000.0f);
            }
        }

        private bool IsPointerOverUIObject()
        {
            PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
            eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            List<RaycastResult> results = new List<RaycastResult>();
            EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
            // True when any raycaster on the current EventSystem reports a hit at the cursor.
            return results.Count > 0;
        }

        private void CheckCheatSpeed()
        {
            if (!Cheats.Enabled) return;
            if(_paused)
            {
                // While paused, the time scale stays at 0 whatever speed is chosen.
                Time.timeScale = 0.0f;

                return;
            }

            switch (_debugCheatSpeed)
            {
                case CheatSpeed.Slow:
                    Time.timeScale = 0.2f;
                    break;
                case CheatSpeed.Normal:
                    Time.timeScale = 1.0f;
                    break;
                case CheatSpeed.Fast:
                    Time.timeScale = 3.0f;
                    break;
            }
        }

        #endregion
    }
}
