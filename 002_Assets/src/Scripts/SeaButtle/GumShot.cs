/*
 * Turns on and plays the shot particle system each time its LevelObject enters the chosen state.
 * It judges this from LevelObjectEvent messages filtered to this object, and it drops the listener
 * on destroy.
 */
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace SeaBattle
{
    public class GumShot : MonoBehaviour
    {
        [SerializeField, StatesListSelector] private string currentStateName; 
        [SerializeField] private ParticleSystem shot;

        private LevelObject _levelObject;
        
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
                // The object is activated before Play, because a particle system on an inactive
                // object does not play.
                shot.gameObject.SetActive(true);
                shot.Play();
                
            }
        }
        private void OnDestroy()
        {
            SceneSingleton<EventManager>.Instance?
                .RemoveEventListener<LevelObjectEvent>(OnCurrentState);
        }
    }
}
