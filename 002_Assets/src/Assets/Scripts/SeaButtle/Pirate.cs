/*
 * Clickable pirate spawned by FourGeneration. Each click plays an optional sound, subtracts
 * damageToClick from its health and updates a fill Image; at zero or below, the pirate is
 * destroyed. It listens to LevelObjectEvent for its own LevelObject and asks FourGeneration for a
 * bomb on entering the bomb state, at most once until the repeat state is seen. It destroys itself
 * when the grapnel LevelObject enters "Release". On destroy it unsubscribes and clears
 * FourGeneration's flag so that the next pirate can spawn.
 */
using Belmera.Common.Audio;
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace SeaBattle
{
    public class Pirate : MonoBehaviour
    {
        [FormerlySerializedAs("nameState")]
        [SerializeField, StatesListSelector]
        private string nameStateBomb;

        [SerializeField, StatesListSelector]
        private string nameStateRepeat;
        
        [SerializeField] private float hpPirate = 100;

        [SerializeField] private Image fillingHp;
        
        [SerializeField] private float damageToClick = 10;

        [SerializeField] private AudioData audioClickToPirate;

        private LevelObject _levelObjectGrapnel;

        private float _currentHp;
        
        private LevelObject _levelObject;
        /// <summary>
        /// Latch that allows one bomb per pass through nameStateBomb; nameStateRepeat resets it.
        /// </summary>
        private bool _isBomb = true;
        private FourGeneration _fourGeneration;

        /// <summary>
        /// Set by FourGeneration right after Instantiate, before the first Update, which reads it
        /// every frame.
        /// </summary>
        public LevelObject LevelObjectGrapnel
        {
            set => _levelObjectGrapnel = value;
        }

        public FourGeneration FourGeneration
        {
            set => _fourGeneration = value;
        }

        private void Start()
        {
            SceneSingleton<EventManager>.Instance
                .AddEventListener<LevelObjectEvent>(CurrentLevelObject);
            
            _levelObject = GetComponent<LevelObject>();
            
            // Fills the bar fully, since hpPirate / hpPirate is 1.
            UpdateHp(hpPirate);
            
            _currentHp = hpPirate;
        }

        private void OnDestroy()
        {
            SceneSingleton<EventManager>.Instance?
                .RemoveEventListener<LevelObjectEvent>(CurrentLevelObject);

            if (_fourGeneration != null)
            {
                _fourGeneration.IsCreatePirate = false;
            }
        }

        private void OnMouseDown()
        {
            if (audioClickToPirate != null)
            {
                SceneSingleton<AudioManager>.Instance.PlaySound(null, audioClickToPirate);
            }
            
            // With the defaults 100 and 10, the tenth click brings health to 0 and destroys the
            // pirate.
            _currentHp -= damageToClick;
            
            UpdateHp(_currentHp);
            
            if (_currentHp <= 0)
            {
                Destroy(gameObject);
            }
        }
        
        private void Update()
        {
            if (_levelObjectGrapnel.CurrentStateName == "Release")
            {
                Destroy(gameObject);
            }
        }

        private void CurrentLevelObject(LevelObjectEvent levelObjectEvent)
        {
            if (levelObjectEvent.Target != _levelObject) return;

            if (levelObjectEvent.Target.CurrentStateName == nameStateBomb && _isBomb)
            {
                _fourGeneration.CreateBomb();
                _isBomb = false;
            }

            if (levelObjectEvent.Target.CurrentStateName == nameStateRepeat)
            {
                _isBomb = true;
            }
        }

        private void UpdateHp(float currentHp)
        {
            // Bar fraction of starting health; for example, 70 / 100 gives 0.7.
            fillingHp.fillAmount = currentHp / hpPirate;
        }
    }
}
