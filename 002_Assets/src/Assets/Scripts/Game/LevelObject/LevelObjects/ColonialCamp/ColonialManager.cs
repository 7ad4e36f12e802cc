/*
 * Queues colonist spawns for the LevelObject on this object and starts them one at a time.
 * Requests arrive through the onClickToButton delegate, or as countStartColonist once the level
 * has started. Each request adds to a pending count and switches an Idle object to
 * "Spawn_Colonist". When the object reports Idle again, one pending spawn is used up and the next
 * one starts, while the child UI shows how many remain.
 */
using System;
using System.Collections;
using Belmera.Common.Events;
using Belmera.Game.Level;
using UnityEngine;
using Belmera.Game.LevelObject;
using Belmera.Utils.Singleton;

namespace Colonial
{
    public class ColonialManager : MonoBehaviour
    {
        [SerializeField] private int countStartColonist = 3;
        /// <summary>
        /// Callers invoke this with a number of colonists to add, and Start wires it to
        /// OnClickToButton.
        /// </summary>
        public Action<int> onClickToButton;

        private LevelObject _levelObject;
        private int _countSpawnColonist = 0;
        private ColonialCamp_ObjectProducer_UI _colonialCampObjectProducerUi;

        private void Start()
        {
            SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnCurrentLevelObject);
            onClickToButton += OnClickToButton;
            _levelObject = GetComponent<LevelObject>();
            _colonialCampObjectProducerUi = GetComponentInChildren<ColonialCamp_ObjectProducer_UI>();
            StartCoroutine(CheckStartlvl());
        }

        /// <summary>
        /// Polls every 0.1 s until the level reports Started, so the starting colonists are not
        /// queued before the level runs.
        /// </summary>
        private IEnumerator CheckStartlvl()
        {
            while (!SceneSingleton<Belmera.Game.Level.Level>.Instance.Started)
            {
                yield return new WaitForSeconds(0.1f);
            }
            if (countStartColonist != 0)
            {
                OnClickToButton(countStartColonist);
            }
        }
        private void OnClickToButton(int countSpawn)
        {
            _countSpawnColonist += countSpawn;
            // The label shows at most 9, e.g. 12 pending still reads "+9".
            _colonialCampObjectProducerUi.UpdateTextCountColonist(Mathf.Clamp(_countSpawnColonist, 0, 9));
            // A spawn that is already running only gains queued count. The state changes later,
            // from OnCurrentLevelObject.
            if (_levelObject.CurrentStateName != "Idle") return;
            _levelObject.CurrentStateName = "Spawn_Colonist";
        }

        private void OnCurrentLevelObject(LevelObjectEvent levelObjectEvent)
        {
            if (levelObjectEvent.Target != _levelObject) return;
            // A return to Idle marks one spawn as finished. With 2 pending, the first Idle drops
            // the count to 1 and restarts, and the second drops it to 0 and stops.
            if (levelObjectEvent.Target.CurrentStateName != "Idle" || _countSpawnColonist <= 0) return;
            _countSpawnColonist--;
            _colonialCampObjectProducerUi.UpdateTextCountColonist(Mathf.Clamp(_countSpawnColonist, 0, 9));
            // Passing 0 reuses OnClickToButton to start the next spawn without adding to the
            // count.
            if(_countSpawnColonist>0) OnClickToButton(0);
        }

        private void OnDestroy()
        {
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnCurrentLevelObject);
            onClickToButton -= OnClickToButton;
        }
    }
}
