/*
 * Action that drains a resource. After timeDelay seconds it lowers the level's count of the base
 * resourceValue's resource by 3, then repeats every timeTheGapHpFriendly seconds until the object
 * is destroyed.
 */
using System.Collections;
using Belmera.Game.Level;
using Belmera.Game.LevelObject;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace SeaBattle
{

    public class ShipFire : ActionSeaBattle
    {
        [SerializeField] private float timeDelay = 5f;
        [SerializeField] private float timeTheGapHpFriendly = 3f;

        private ResourceValue _damageResourceValue;
        
        protected override void Start()
        {
            base.Start();
            
            _damageResourceValue = new ResourceValue();

            _damageResourceValue.Resource = resourceValue.Resource;
            // With the defaults, drains land at 5, 8 and 11 seconds and so on, so after 11 seconds
            // 9 units are gone.
            _damageResourceValue.Amount = -3;
            
            StartCoroutine(TheGapHp());
        }

        private IEnumerator TheGapHp()
        {
            yield return new WaitForSeconds(timeDelay);
            while (true)
            {
                SceneSingleton<Belmera.Game.Level.Level>.Instance
                    .ModifyResourceCount(_damageResourceValue);

                yield return new WaitForSeconds(timeTheGapHpFriendly);
            }

        }
    }
}
