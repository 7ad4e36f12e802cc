/*
 * Scene singleton holding the sea-battle config and the level's start, win and lose triggers. Init
 * subscribes to TriggerHandlerEvent, then gets and starts a handler for each trigger assigned in
 * the inspector. When a handler reports completion, the start handler starts the figures, the win
 * handler shows the win panel and the lose handler shows the lose panel. Generators and
 * FourGeneration read the config through GetPirateSeaBattle.
 */
using Belmera.Common.Events;
using Belmera.Common.Triggers;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace SeaBattle
{

    public class SeaButtleManadger : SceneSingleton<SeaButtleManadger>
    {
        [SerializeField] private PirateSeaButtle config_BattleShip;
        
        [SerializeField] private BaseTrigger startLevel;
        [SerializeField] private BaseTrigger winLvl;
        [SerializeField] private BaseTrigger loseLvl;
        
        private ITriggerHandler _startLevelHandler;
        private ITriggerHandler _winLevelHandler;
        private ITriggerHandler _loseLevelHandler;

        protected override void OnDestroy()
        {
            base.OnDestroy();
            SceneSingleton<EventManager>.Instance
                ?.RemoveEventListener<TriggerHandlerEvent>(OnTriggerHandlerEvent);
        }

        protected override void Init()
        {
            SceneSingleton<EventManager>.Instance.
                AddEventListener<TriggerHandlerEvent>(OnTriggerHandlerEvent);
            
            // An unassigned trigger leaves its handler null.
            if (startLevel != null)
            {
                _startLevelHandler = startLevel.GetHandler();
                _startLevelHandler.Start();
            }

            if (winLvl != null)
            {
                _winLevelHandler = winLvl.GetHandler();
                _winLevelHandler.Start();
            }

            if (loseLvl != null)
            {
                _loseLevelHandler = loseLvl.GetHandler();
                _loseLevelHandler.Start();
            }
        }
        
        private void OnTriggerHandlerEvent(TriggerHandlerEvent triggerHandlerEvent)
        {
            // Other event subtypes are ignored, and Target is compared by reference against the
            // three stored handlers.
            if (triggerHandlerEvent.EventSubtype == TriggerHandlerEventType.TriggerHandlerComplete)
            {
                if (triggerHandlerEvent.Target == _startLevelHandler)
                {
                    FindObjectOfType<StartToFigures>().StartFigures();
                }   
                
                if (triggerHandlerEvent.Target == _winLevelHandler)
                {
                    FindObjectOfType<WinPanel_SeaBattle>().Show();
                }
                
                if (triggerHandlerEvent.Target == _loseLevelHandler)
                {
                    FindObjectOfType<LosePanel_SeaBattle>().Show();
                }
            }
        }

        public PirateSeaButtle GetPirateSeaBattle()
        {
            return config_BattleShip;
        }
    }
}
