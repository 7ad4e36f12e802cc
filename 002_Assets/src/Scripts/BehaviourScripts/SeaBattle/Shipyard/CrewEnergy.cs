/*
 * Refills the indicator's resource once per second after the level starts, up to countUnits and by
 * at most addResourceToTime per tick.
 */
using System.Collections;
using Belmera.Game.Level;
using Belmera.Utils.Singleton;
using UnityEngine;

public class CrewEnergy : SeaBattle.Indicator
{
    [SerializeField] private float addResourceToTime = 5f;

    protected override void Start()
    {
        base.Start();
        StartCoroutine(AddEnergy());
    }

    private IEnumerator AddEnergy()
    {
        yield return new WaitUntil(() => SceneSingleton<Belmera.Game.Level.Level>.Instance.Started);
        while (true)
        {
            yield return new WaitForSeconds(1);
            float countRes = SceneSingleton<Belmera.Game.Level.Level>.Instance.GetResourceCount(resource);
            if(countRes >= countUnits) continue;
            
            // With a cap of 20 and 5 per tick, a count of 17 gains 3 and a count of 10 gains 5.
            var needToAdd = (countUnits-countRes);
            if(needToAdd < addResourceToTime) SceneSingleton<Belmera.Game.Level.Level>.Instance.ModifyResourceCount(resource,needToAdd, false);
            else SceneSingleton<Belmera.Game.Level.Level>.Instance.ModifyResourceCount(resource,addResourceToTime, false);
        }
    }
}
