/*
 * Moves a level object over the nav graph through its NavGraphAgent, according to the current
 * runner state. It can head for the first reachable waypoint with a given tag, head for the
 * worker's task waypoint, or stay idle. Update detects arrival when the agent has no next point
 * while a run is flagged active, then calls RunComplete, which may empty the backpack into the
 * level and dispatches CompleteRunning. The agent's base speed comes from the first speed
 * parameter, optionally scaled by a percent, and a multiplier built from affecting
 * RunnerSpeedBonus entries is applied to the agent every frame.
 */
using System;
using System.Collections.Generic;
using Belmera.Common.AnimationBehaviours;
using Belmera.Common.Events;
using Belmera.Game.Bonuses;
using Belmera.Game.Bonuses.LevelObjectBonuses.Speed;
using Belmera.Game.LevelObject.Components.Worker;
using Belmera.Game.NavGraph;
using Belmera.Game.Resources;
using Belmera.Utils.Cache;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Runner
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(NavGraphAgent))]
    public class RunnerComponent : BaseComponent<RunnerComponentState, RunnerStateType>
    {
        private const float UpdateRate = 0.013f;

        [SerializeField] [AnimatorParameterSelector] private string _animatorBackpackParameter;
        [SerializeField] [AnimatorParameterSelector] private string _animatorVelocityXParameter;
        [SerializeField] [AnimatorParameterSelector] private string _animatorVelocityYParameter;
        [SerializeField] [AnimatorParameterSelector] private string _animatorSpeedBonusParameter;
        /// <summary>
        /// Awake and SetSpeed read only the first entry, so the list needs at least one element.
        /// </summary>
        [SerializeField] private List<RunnerComponentStateSpeedParameter> _speedParameters;
        private List<ResourceValue> _backpack;
        /// <summary>
        /// True only while a run toward a destination is in progress; Update uses it to fire
        /// RunComplete once per run.
        /// </summary>
        private bool _running;
        
        public RunnerStateType CurrentStateType => CurrentState.StateType;
        public bool BackpackIsEmpty => _backpack.Count == 0;

        private NavGraphAgent _agent;
        private Animator _animator;
        private HashSet<string> _animatorParametersForTags;
        
        private float _resultSpeedBonus;
        
        /// <summary>
        /// Null input is ignored. The backpack flag is set to 1, and then the whole backpack is
        /// handed to the level at once, which sets the flag back to 0 and empties it.
        /// </summary>
        public void AddToBackpack(IEnumerable<ResourceValue> resourceValues)
        {
            if (resourceValues == null) return;
            if (!string.IsNullOrEmpty(_animatorBackpackParameter) && _animator != null) _animator.SetFloat(AnimatorStringsHashesCache.GetStringHash(_animatorBackpackParameter), 1);
            _backpack.AddRange(resourceValues);
            MoveBackpackToLevelResources();
        }

        protected override void Awake()
        {
            base.Awake();
            
            _resultSpeedBonus = 1f;
            
            _agent = GetComponent<NavGraphAgent>();
            _agent.Speed = _speedParameters[0].Speed;
            _backpack = new List<ResourceValue>();

            _animator = GetComponent<Animator>();
            // Without an Animator the method returns early and the tag parameter set stays null.
            if (_animator == null) return;

            _animatorParametersForTags = new HashSet<string>();
        }

        public float GetSpeed()
        {
            return _agent.Speed;
        }
        
        /// <summary>
        /// Example: with a base speed of 4, a percent of 0.5 gives 2. Each call starts from the
        /// base speed, so successive calls do not compound.
        /// </summary>
        public void SetSpeed(float percent)
        {
            _agent.Speed = _speedParameters[0].Speed * percent;
        }
        
        /// <summary>
        /// Unlike the producer, this does not call the base method; it only subscribes to bonus
        /// events and recomputes the multiplier.
        /// </summary>
        protected override void ActivateCurrentState()
        {
            SceneSingleton<EventManager>.Instance.AddEventListener<BonusEvent>(OnBonusEvent);
            RefreshResultSpeedBonus();
        }

        protected override void OnActivationComplete()
        {
            if (CurrentState == null) return;

            switch (CurrentState.StateType)
            {
                case RunnerStateType.TaggedWaypoint:
                    var targetWaypointFinded = false;
                    // Candidates without a NavGraphPoint are skipped. A path length of
                    // float.MaxValue or more counts as unreachable, and the first reachable object
                    // in the returned array wins, not the nearest.
                    var objectsWithTag = GameObject.FindGameObjectsWithTag(CurrentState.TargetWaypointTag);
                    foreach (var obj in objectsWithTag)
                    {
                        var waypoint = obj.GetComponent<NavGraphPoint>();
                        if (waypoint == null) continue;

                        var distance =
                            SceneSingleton<NavGraph.NavGraph>.Instance.GetPath(_agent, waypoint.AffectedEdges, null, false);
                        
                        if (distance >= float.MaxValue) continue;
                        _agent.Destination = waypoint.AffectedEdges;
                        targetWaypointFinded = true;
                        _running = true;
                        break;
                    }

                    SceneSingleton<EventManager>.Instance.DispatchEvent(targetWaypointFinded
                        ? new RunnerComponentEvent(RunnerComponentEventType.StartRunning, this)
                        : new RunnerComponentEvent(RunnerComponentEventType.TargetWaypointNotFound, this));
                    break;
                case RunnerStateType.Task:
                    // Requires a WorkerComponent on the same object to supply the task waypoint.
                    _agent.Destination = GetComponent<WorkerComponent>().TaskWaypoint;
                    _running = true;
                    SceneSingleton<EventManager>.Instance.DispatchEvent(
                        new RunnerComponentEvent(RunnerComponentEventType.StartRunning, this));
                    break;
                case RunnerStateType.Random:
                    throw new NotImplementedException();
                // Idle sets no destination and leaves _running false, so Update never calls
                // RunComplete for this state.
                case RunnerStateType.Idle:
                {
                    SceneSingleton<EventManager>.Instance.DispatchEvent(
                        new RunnerComponentEvent(RunnerComponentEventType.Idle, this));
                }break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        protected override void DeactivateCurrentState()
        {
            // Clearing the destination and the running flag keeps an old run from completing under
            // the next state.
            _agent.Destination = null;
            _running = false;

            SceneSingleton<EventManager>.Instance?.RemoveEventListener<BonusEvent>(OnBonusEvent);
        }

        private void OnBonusEvent(BonusEvent bonusEvent)
        {
            if (!(bonusEvent.Target is RunnerSpeedBonus)) return;
            var runnerSpeedBonus = (RunnerSpeedBonus) bonusEvent.Target;
            if (runnerSpeedBonus == null || !runnerSpeedBonus.IsLevelObjectAffected(LevelObject)) return;
            RefreshResultSpeedBonus();
        }
        
        /// <summary>
        /// Example: affecting bonuses of 1.2 and 0.5 give 0.6. With no Level the multiplier stays 1
        /// and the animator is not updated.
        /// </summary>
        private void RefreshResultSpeedBonus()
        {
            _resultSpeedBonus = 1f;

            if (SceneSingleton<Level.Level>.Instance == null) return;
            
            foreach (var bonus in SceneSingleton<Level.Level>.Instance.GetBonuses<RunnerSpeedBonus>())
            {
                if (!bonus.IsLevelObjectAffected(LevelObject)) continue;
                _resultSpeedBonus *= bonus.SpeedModifier;
            }
            
            if (!string.IsNullOrEmpty(_animatorSpeedBonusParameter)) LevelObject.GetComponent<Animator>().SetFloat(AnimatorStringsHashesCache.GetStringHash(_animatorSpeedBonusParameter), _resultSpeedBonus);
        }

        /// <summary>
        /// Every backpack entry is added to the level and the ResourcesMovedToTheLevel event is
        /// dispatched before the backpack is cleared.
        /// </summary>
        private void MoveBackpackToLevelResources()
        {
            if (!string.IsNullOrEmpty(_animatorBackpackParameter) && _animator != null) _animator.SetFloat(AnimatorStringsHashesCache.GetStringHash(_animatorBackpackParameter), 0);
            foreach (var resourceValue in _backpack)
                SceneSingleton<Level.Level>.Instance.ModifyResourceCount(resourceValue, true);

            SceneSingleton<EventManager>.Instance.DispatchEvent(new RunnerBackpackEvent(
                RunnerBackpackEventType.ResourcesMovedToTheLevel, this, _backpack));

            _backpack.Clear();
        }

        private void RunComplete()
        {
            switch (CurrentState.StateType)
            {
                case RunnerStateType.TaggedWaypoint:
                case RunnerStateType.Task:
                case RunnerStateType.Random:
                    // Arrival empties the backpack only when the state's ClearBackpackOnArrival
                    // flag is set.
                    if (CurrentState.ClearBackpackOnArrival) MoveBackpackToLevelResources();
                    
                    SceneSingleton<EventManager>.Instance.DispatchEvent(
                        new RunnerComponentEvent(RunnerComponentEventType.CompleteRunning, this));
                    break;
                case RunnerStateType.Idle:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void Update()
        {
            // The bonus is applied every frame, so a refresh takes effect on the next Update
            // without touching the agent elsewhere.
            _agent.SpeedBonus = _resultSpeedBonus;
            
            if (_agent.NextPoint == null)
            {
                // A null next point means arrival only if a run was active; the flag is cleared
                // first so completion fires once.
                if (!_running) return;

                _running = false;
                
                RunComplete();

                return;
            }
            
            // The offset from the object's position plus the agent center to the next point drives
            // the animator's velocity parameters.
            var subVector = _agent.NextPoint - (Vector2)transform.position - _agent.Center;
            if (!string.IsNullOrEmpty(_animatorVelocityXParameter)) _animator.SetFloat(AnimatorStringsHashesCache.GetStringHash(_animatorVelocityXParameter), subVector.Value.x);
            if (!string.IsNullOrEmpty(_animatorVelocityYParameter)) _animator.SetFloat(AnimatorStringsHashesCache.GetStringHash(_animatorVelocityYParameter), subVector.Value.y);
        }
    }
}
