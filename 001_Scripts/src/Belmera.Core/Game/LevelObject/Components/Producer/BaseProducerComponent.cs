/*
 * Runs a timed production cycle for a level object. A coroutine steps every 0.1 s, adds the
 * elapsed time divided by the current state's Time and multiplied by SpeedModifier to a progress
 * fraction, and calls the subclass's Produce when progress reaches 1. If the level has not started
 * at activation, the component only registers a LevelEvent listener, and production begins on
 * LevelStarted. Deactivation removes that listener, stops the coroutine and resets progress.
 * Subclasses supply Produce and DispatchUpdateEvent, which runs on every step, and can override
 * how the speed modifier is computed.
 */
using System.Collections;
using Belmera.Common.AnimationBehaviours;
using Belmera.Common.Events;
using Belmera.Game.Level;
using Belmera.Utils.Cache;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Producer
{
    public abstract class BaseProducerComponent<T> : BaseComponent<T, BaseProducerComponentStateType> where T : BaseProducerComponentState
    {
        [SerializeField] [AnimatorParameterSelector] private string _animatorProgressParameter;
        [SerializeField] [AnimatorParameterSelector] private string _animatorSpeedBonusParameter;
        
        private Animator _animator;
        /// <summary>
        /// Starts at 0, so progress does not advance until a subclass assigns SpeedModifier.
        /// </summary>
        private float _speedModifier;

        private Coroutine _producingCoroutine;

        private float _progress;
        public float Progress => _progress;
        protected float SpeedModifier { get { return _speedModifier; } set { _speedModifier = value; } }

        protected abstract void Produce();
        protected abstract void DispatchUpdateEvent();

        protected override void Awake()
        {
            base.Awake();
            _animator = LevelObject.GetComponent<Animator>();
        }

        protected override void ActivateCurrentState()
        {
            // If there is no Level, or it has not started yet, production waits for the
            // LevelStarted event instead of starting now.
            if (SceneSingleton<Level.Level>.Instance == null || !SceneSingleton<Level.Level>.Instance.Started)
            {
                SceneSingleton<EventManager>.Instance?.AddEventListener<LevelEvent>(OnLevelEvent);
                return;
            }

            StartProducing();
        }
        
        private void OnLevelEvent(LevelEvent levelEvent)
        {
            switch (levelEvent.EventSubtype)
            {
                case LevelEventType.LevelStarted:
                    StartProducing();
                    break;
            }
        }

        protected override void OnActivationComplete()
        {
        }

        protected override void DeactivateCurrentState()
        {
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelEvent>(OnLevelEvent);
            StopProducing();
            // Progress is zeroed and pushed to the animator so the progress parameter shows an
            // empty cycle while the state is inactive.
            _progress = 0;
            UpdateAnimatorProgressParameter();
        }
        
        protected virtual void RefreshResultSpeedBonus()
        {
            if (!string.IsNullOrEmpty(_animatorSpeedBonusParameter)) LevelObject.GetComponent<Animator>().SetFloat(AnimatorStringsHashesCache.GetStringHash(_animatorSpeedBonusParameter), _speedModifier);
        }

        protected virtual void StartProducing()
        {
            // Stopping first means only one production coroutine runs at a time, and progress
            // restarts at 0.
            StopProducing();
            _progress = 0;
            _producingCoroutine = StartCoroutine(Producing());
        }

        /// <summary>
        /// Unlike StartProducing, this keeps the current progress, so a paused cycle resumes where
        /// it stopped.
        /// </summary>
        protected virtual void StartToContinue()
        {
            _producingCoroutine = StartCoroutine(Producing());
        }

        protected virtual void StopProducing()
        {
            if (_producingCoroutine == null) return;

            StopCoroutine(_producingCoroutine);
            _producingCoroutine = null;
        }

        private float _lastStepTime;

        private IEnumerator Producing()
        {
            var waitForTime = new WaitForSeconds(0.1f);
            _lastStepTime = Time.time;
            while (true)
            {
                yield return waitForTime;

                // dt is the scaled game time since the previous step and can exceed 0.1 s when
                // frames run long.
                var dt = Time.time - _lastStepTime;
                _lastStepTime = Time.time;
                // The timestamp still advances without a state, so the skipped time is not counted
                // later.
                if (CurrentState == null) continue;

                // Example: with state Time 10, SpeedModifier 1, timeScale 1 and a 0.1 s step, each
                // step adds 0.01, so a cycle takes about 100 steps, and SpeedModifier 2 halves
                // that. A timeScale above 1 multiplies the step again, while values at or below 1
                // use a factor of 1.
                _progress += dt  * (Time.timeScale > 1 ? Time.timeScale : 1f)/ CurrentState.Time * SpeedModifier;
                    DispatchUpdateEvent();

                if (_progress >= 1f)
                {
                    Produce();
                    _progress = 0;
                    _lastStepTime = Time.time;

                    // A one-time state, or a lost state, ends the coroutine here, before the
                    // animator progress update below runs.
                    if (CurrentState == null || CurrentState.StateType ==
                        BaseProducerComponentStateType.OneTimeProducing)
                        yield break;
                }

                UpdateAnimatorProgressParameter();
            }
        }

        /// <summary>
        /// Uses the Animator cached in Awake and skips the update when either the Animator or the
        /// parameter name is missing.
        /// </summary>
        private void UpdateAnimatorProgressParameter()
        {
            if (_animator != null && !string.IsNullOrEmpty(_animatorProgressParameter))
                _animator.SetFloat(AnimatorStringsHashesCache.GetStringHash(_animatorProgressParameter), _progress);
        }
    }
}
