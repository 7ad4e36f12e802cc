/*
 * Runs CompleteState the first time its LevelObject reaches the chosen state. It listens to every
 * LevelObjectEvent, ignores other targets and latches, so later entries do nothing. The default
 * CompleteState stops every GenerationActionToGraph in the scene; subclasses add their win or lose
 * handling after calling it.
 */
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace SeaBattle
{
    public class CheckStateToLevelObject : MonoBehaviour
    {
        [SerializeField, StatesListSelector] private string state;

        private LevelObject _levelObject;
        
        /// <summary>
        /// Set after CompleteState, so the handler runs once per component.
        /// </summary>
        private bool _isStateComplete;

        private void Start()
        {
            SceneSingleton<EventManager>.Instance
                .AddEventListener<LevelObjectEvent>(CurrentLevelObject);
            
            _levelObject = GetComponent<LevelObject>();
        }

        private void OnDestroy()
        {
            SceneSingleton<EventManager>.Instance?
                .RemoveEventListener<LevelObjectEvent>(CurrentLevelObject);
        }

        protected virtual void CompleteState()
        {
            // Stopping each generator's coroutines ends all spawning.
            var generation = FindObjectsOfType<GenerationActionToGraph>();

            foreach (var item in generation)
            {
                item.StopGeneration();
            }
        }
        
        private void CurrentLevelObject(LevelObjectEvent levelObjectEvent)
        {
            // Events for other LevelObjects are ignored.
            if (levelObjectEvent.Target != _levelObject) return;

            if (levelObjectEvent.Target.CurrentStateName == state && !_isStateComplete)
            {
                CompleteState();
                _isStateComplete = true;
            }
        }
    }
}
