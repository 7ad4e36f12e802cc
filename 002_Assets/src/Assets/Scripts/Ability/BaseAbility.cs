/*
 * Drives an ability button that fires a group of bonuses, then uses one fill image to show their
 * running time and the recharge. Start hides the button when the bonus list is null or holds a
 * bonus that the level config restricts. Otherwise it subscribes to BonusEvent, wires the click
 * and starts the first cooldown. A click activates each bonus once, and the Activate event drains
 * the fill over each bonus's duration. The Deactivate event clears the active flag and starts the
 * cooldown again. Both timers stand still until the level has started.
 */
using System.Collections;
using System.Collections.Generic;
using Level.Tutorial;
using Belmera.Common.Audio;
using Belmera.Common.Events;
using Belmera.Game.Bonuses;
using Belmera.Game.Level;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;

namespace Ability
{
    [RequireComponent(typeof(Button))]
    public class BaseAbility : MonoBehaviour
    {
        [SerializeField] protected List<Bonus> bonus;
        [SerializeField] private float timeCooldown = 5;
        [SerializeField] private Sprite activateBonus;

        [SerializeField] private Image filling;

        private Button _button;
        private Sprite _normalSprite;

        private bool _isActivate;

        protected virtual void Start()
        {
            // Only null hides the button; an empty list passes, and then no bonus event can ever
            // match.
            if (bonus == null)
            {
                gameObject.SetActive(false);
                return;
            }


            // The level config is cast to PiratesLevelConfig; a single restricted bonus in the
            // list hides the whole ability.
            Bonus[] restrictedBonus =
                ((PiratesLevelConfig) Belmera.Game.Level.Level.Instance.LevelConfig).RestrictedBonuses;

            for (int i = 0; i < restrictedBonus.Length; i++)
            {
                if (bonus.Contains(restrictedBonus[i]))
                {
                    gameObject.SetActive(false);
                    return;
                }
            }


            EventManager.Instance.AddEventListener<BonusEvent>(OnBonus);
            _button = GetComponent<Button>();
            _normalSprite = _button.image.sprite;

            _button.onClick.AddListener(ActivateBonus);

            // Starting with a cooldown keeps the button locked for timeCooldown seconds after the
            // level starts.
            StartCoroutine(Cooldown());
        }

        private void OnBonus(BonusEvent bonusEvent)
        {
            if (!bonus.Contains(bonusEvent.Target))
                return;

            if (bonusEvent.EventSubtype == BonusEventType.Activate)
            {
                print(name + " Activate");

                for (int i = 0; i < bonus.Count; i++)
                {
                    StartCoroutine(Activate(bonus[i].Duration));
                }
            }

            if (bonusEvent.EventSubtype == BonusEventType.Deactivate)
            {
                _isActivate = false;

                print(name + " Deactivate");

                StartCoroutine(Cooldown());
            }
        }

        private IEnumerator Cooldown()
        {
            _button.enabled = true;
            _button.image.sprite = _normalSprite;

            _button.interactable = false;

            while (!Belmera.Game.Level.Level.Instance.Started)
            {
                yield return new WaitForSeconds(.1f);
            }

            float time = 0;
            filling.fillAmount = 0;

            // The fill rises from 0 to 1: with timeCooldown 5, it reads 0.5 after 2.5 seconds, and
            // the button becomes clickable only at the end.
            while (time < timeCooldown)
            {
                time += Time.deltaTime;

                filling.fillAmount = time / timeCooldown;
                yield return null;
            }

            _button.interactable = true;
        }

        private IEnumerator Activate(float timeActivate)
        {
            _button.image.sprite = activateBonus;
            // Disabling the Button component blocks clicks while the bonus runs; Cooldown turns it
            // back on.
            _button.enabled = false;

            while (!Belmera.Game.Level.Level.Instance.Started)
            {
                yield return new WaitForSeconds(.1f);
            }

            float time = timeActivate;

            while (time > 0)
            {
                time -= Time.deltaTime;

                filling.fillAmount = time / timeActivate;
                yield return null;
            }
        }

        protected virtual void ActivateBonus()
        {
            // _isActivate is cleared only by a Deactivate event, so repeated clicks in between do
            // nothing.
            if (_isActivate)
                return;

            _isActivate = true;

            for (int i = 0; i < bonus.Count; i++)
            {
                bonus[i].Activate();
            }
        }

        protected virtual void OnDestroy()
        {
            EventManager.Instance?.RemoveEventListener<BonusEvent>(OnBonus);
        }
    }
}
