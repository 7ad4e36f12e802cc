/*
 * Spawner that uses config.Generation_2_Time with the same weighted pick, plus a fallback.
 */
using System.Collections.Generic;
using System.Linq;
using Belmera.Game.Level;
using Belmera.Game.NavGraph;
using UnityEngine;

namespace SeaBattle
{
    public class TwoGeneration : GenerationActionToGraph
    {
        protected override void OnStart()
        {
            base.OnStart();
            
            StartAction(config.Generation_2_Time, GetAction);
        }

        private ActionSeaBattle GetAction(float valueRandom, List<ActionSeaBattle> newListAction)
        {
            var list = newListAction.OrderBy(battle => battle.GetProbability()).ToList();

            for (int i = 0; i < list.Count; i++)
            {
                if (valueRandom < list[i].GetProbability())
                {
                    return list[i];
                }
                
                valueRandom -= list[i].GetProbability();
            }

            // An unmatched value falls back to a uniformly random action, so null comes only from
            // an empty list. For example, weights 0.2 and 0.3 with value 0.9 still return one of
            // the two.
            if (list.Count <= 0)
                return null;
            
            return list[Random.Range(0, list.Count)];
        }
    }
}
