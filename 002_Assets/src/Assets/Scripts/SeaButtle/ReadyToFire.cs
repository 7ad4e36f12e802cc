/*
 * Shows a "ready to fire" particle effect while its LevelObject is in the chosen state. On each
 * LevelObjectEvent for this object, it instantiates readyToFire as a child when the state matches.
 * On any other state it destroys the last created instance. The listener is removed on destroy.
 */
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace SeaBattle
{
    public class ReadyToFire : MonoBehaviour
    {
        [SerializeField, StatesListSelector] private string currentStateName;
        [SerializeField] private ParticleSystem readyToFire;

        private LevelObject _levelObject;
        /// <summary>
        /// Only the most recently created instance is kept here.
        /// </summary>
        private ParticleSystem _particle;
        
        private void Start()
        {
            SceneSingleton<EventManager>.Instance
                .AddEventListener<LevelObjectEvent>(OnCurrentState);
            _levelObject = GetComponent<LevelObject>();
        }

        private void OnCurrentState(LevelObjectEvent levelObjectEvent)
        {
            // Events for other LevelObjects are ignored.
            if (levelObjectEvent.Target != _levelObject) return;
            
            if (levelObjectEvent.Target.CurrentStateName == currentStateName)
            {
                _particle = Instantiate(readyToFire, transform);
            }
            else
            {
                // Null when no effect has been made yet.
                if(_particle != null)
                    Destroy(_particle.gameObject);
            }
        }
        
        private void OnDestroy()
        {
            SceneSingleton<EventManager>.Instance?
                .RemoveEventListener<LevelObjectEvent>(OnCurrentState);
        }
    }
}
