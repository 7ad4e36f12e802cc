/*
 * Spawns one pirate at a time. After start it reads config.Generation_4_Time and loops: it waits
 * until no pirate is flagged alive, waits that interval, then instantiates a pirate and gives it
 * this component and the parent grapnel LevelObject. The pirate clears IsCreatePirate when
 * destroyed, and it calls CreateBomb to drop a bomb at pointCreateBomb.
 */
using System.Collections;
using Belmera.Game.LevelObject;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace SeaBattle
{
    public class FourGeneration : MonoBehaviour
    {
        private float _timeRepeatCreatePirate;

        [SerializeField] private Transform pointCreatePirate, pointCreateBomb;

        [SerializeField] private Pirate pirate;

        [SerializeField] private GameObject bomb;
        
        /// <summary>
        /// True while a spawned pirate exists; set by the loop and cleared through IsCreatePirate.
        /// </summary>
        private bool isCreatePirate;

        private LevelObject _levelObjectGrapnel;

        public bool IsCreatePirate
        {
            set => isCreatePirate = value;
        }

        private void Start()
        {
            var config = SceneSingleton<SeaButtleManadger>.Instance.GetPirateSeaBattle();
            
            _levelObjectGrapnel = GetComponentInParent<LevelObject>();
            
            _timeRepeatCreatePirate = config.Generation_4_Time;
            
            StartCoroutine(CreatePirate());
        }

        public void CreateBomb()
        {
            Instantiate(bomb, pointCreateBomb.position, Quaternion.identity);
        }

        private IEnumerator CreatePirate()
        {
            while (true)
            {
                yield return new WaitUntil(() => !isCreatePirate);

                yield return new WaitForSeconds(_timeRepeatCreatePirate);

                // Set before the pirate exists, so the next pass of the loop blocks at once.
                isCreatePirate = true;
                
                var newPirate = Instantiate(pirate, pointCreatePirate.position, Quaternion.identity);
                newPirate.FourGeneration = this;
                newPirate.LevelObjectGrapnel = _levelObjectGrapnel;
            }
        }
    }
}
