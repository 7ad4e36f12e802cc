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
                yield return new WaitUntil(() => !isStopGeneration);

                var tempValue = Random.value;
                var battle = addActionBattle?.Invoke(tempValue, listActionSeaButtle);

                if (battle == null) continue;

                var tempPoint = GetNavGraphPoint(battle.GetTagToAction());

                if (tempPoint == null)
                {
                    var tempListAction = new List<ActionSeaBattle>();
                    tempListAction.AddRange(listActionSeaButtle);
                    for (var i = tempListAction.Count - 1; i >= 0; i--)
                    {
                        tempListAction.Remove(battle);

                        battle = addActionBattle?.Invoke(tempValue, tempListAction);

                        if (battle == null)
                            break;

                        tempPoint = GetNavGraphPoint(battle.GetTagToAction());

                        if (tempPoint != null)
                            break;
                    }

                    if (tempListAction.Count <= 0)
                        continue;
                }

                if (tempPoint == null) continue;

                SceneSingleton<EventManager>
                    .Instance.DispatchEvent(new TutorialEvent(TutorialEventType.BattleShip, indexTutor));

                var clone = Instantiate(battle, tempPoint.transform.position, Quaternion.identity);

                clone.SetNavGraphPoint(tempPoint);
                
                ShotEnemy.onShotEnemy?.Invoke();
            }
        }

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
