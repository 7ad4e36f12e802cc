/*
 * Base spawner for sea-battle actions. Start waits until the level singleton reports Started, then
 * calls OnStart, which loads the shared config; subclasses override OnStart and call StartAction
 * with their interval and a picker function. The spawn coroutine loops forever: it waits out the
 * interval, asks the picker for an action from the serialized list and finds a tagged
 * NavGraphPoint for it. It then raises a tutorial event, instantiates the action there and fires
 * ShotEnemy.onShotEnemy. StopGeneration ends all of this instance's coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Level.Tutorial;
using Belmera.Common.Events;
using Belmera.Game.Level;
using Belmera.Game.NavGraph;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace SeaBattle
{
    public class GenerationActionToGraph : MonoBehaviour
    {
        /// <summary>
        /// Static pause flag read by every generator. While it is true, spawning waits both before
        /// and after the interval.
        /// </summary>
        public static bool isStopGeneration;

        [SerializeField] private int indexTutor;
        
        [SerializeField] private List<ActionSeaBattle> listActionSeaButtle;

        protected PirateSeaButtle config;

        private void Start()
        {
            StartCoroutine(WaitStartLvl());
        }

        public void StopGeneration()
        {
            StopAllCoroutines();
        }

        protected virtual void OnStart()
        {
            config = SceneSingleton<SeaButtleManadger>.Instance.GetPirateSeaBattle();
        }

        IEnumerator WaitStartLvl()
        {
            yield return new WaitUntil(() => SceneSingleton<Belmera.Game.Level.Level>.Instance.Started);
            OnStart();
        }


        protected void StartAction(float timeSpawn,
            System.Func<float, List<ActionSeaBattle>, ActionSeaBattle> addActionBattle)
        {
            StartCoroutine(DelaySpawnAction(timeSpawn, addActionBattle));
        }

        IEnumerator DelaySpawnAction(float timeSpawn,
            System.Func<float, List<ActionSeaBattle>, ActionSeaBattle> addActionBattle)
        {
            while (true)
            {
                yield return new WaitUntil(() => !isStopGeneration);
                yield return new WaitForSeconds(timeSpawn);
                // Checked again so that a pause raised during the interval holds back this spawn.
                yield return new WaitUntil(() => !isStopGeneration);

                // One random value in [0, 1] is used for the first pick and for every retry below.
                var randomValue = Random.value;
                var battle = addActionBattle?.Invoke(randomValue, listActionSeaButtle);

                // A null pick skips this round.
                if (battle == null) continue;

                var spawnPoint = GetNavGraphPoint(battle.GetTagToAction());

                // When no object carries the action's tag, the action is dropped from a copy of
                // the list and the picker runs again on what is left. This repeats at most once
                // per list entry, until the picker returns null or an action that has a point.
                if (spawnPoint == null)
                {
                    var tempListAction = new List<ActionSeaBattle>();
                    tempListAction.AddRange(listActionSeaButtle);
                    for (var i = tempListAction.Count - 1; i >= 0; i--)
                    {
                        tempListAction.Remove(battle);

                        battle = addActionBattle?.Invoke(randomValue, tempListAction);

                        if (battle == null)
                            break;

                        spawnPoint = GetNavGraphPoint(battle.GetTagToAction());

                        if (spawnPoint != null)
                            break;
                    }

                    // An empty copy means every action was removed, so the round is skipped.
                    if (tempListAction.Count <= 0)
                        continue;
                }

                if (spawnPoint == null) continue;

                SceneSingleton<EventManager>
                    .Instance.DispatchEvent(new TutorialEvent(TutorialEventType.BattleShip, indexTutor));

                var clone = Instantiate(battle, spawnPoint.transform.position, Quaternion.identity);

                // The clone is given its point right after creation.
                clone.SetNavGraphPoint(spawnPoint);
                
                ShotEnemy.onShotEnemy?.Invoke();
            }
        }

        /// <summary>
        /// Returns the NavGraphPoint under a random object with the given tag, or null when no
        /// object has that tag; the child lookup can also give null.
        /// </summary>
        private NavGraphPoint GetNavGraphPoint(string tagSpawnToAction)
        {
            var points = GameObject.FindGameObjectsWithTag(tagSpawnToAction);

            if (!points.Any())
                return null;
            
            return points[Random.Range(0, points.Length)].
                GetComponentInChildren<NavGraphPoint>();
        }
    }
}
