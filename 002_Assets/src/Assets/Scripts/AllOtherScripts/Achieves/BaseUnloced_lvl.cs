/*
 * Shows a timed popup. OpenAchieves fills in the icon and localized texts and sets the child
 * Animator's "Open" bool, then a coroutine clears that bool after delayTimeCloseAchieves seconds.
 * The Animator is fetched in Awake, so OpenAchieves depends on Awake having run.
 */
using System.Collections;
using Belmera.Common.Localization;
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Achieves
{
    public class BaseUnloced_lvl : MonoBehaviour
    {
        /// <summary>
        /// Seconds the popup stays open after the most recent OpenAchieves call.
        /// </summary>
        [SerializeField] private float delayTimeCloseAchieves = 3;
        [SerializeField] private Image icon;
        [SerializeField] private TextMeshProUGUI textHeading;
        [SerializeField] private TextMeshProUGUI textDescription;
    
        private Animator _animator;
        private Coroutine _delayCloseCoroutine;

        private void Awake()
        {
            _animator = GetComponentInChildren<Animator>();
        }

        /// <summary>
        /// A null argument leaves the matching icon or text as it was, so a call with no arguments
        /// replays the popup with its last content.
        /// </summary>
        public void OpenAchieves(Sprite spriteAchieves = null, string keyLocalizationHeading = null, string keyLocalizationDescription = null)
        {
            if(spriteAchieves != null)  icon.sprite = spriteAchieves;
            if (textHeading != null && keyLocalizationHeading != null)
            {
                textHeading.text = SceneSingleton<LocalizationManager>.Instance.GetString(keyLocalizationHeading);
            }
            if (textDescription != null && keyLocalizationDescription != null)
            {
                textDescription.text = SceneSingleton<LocalizationManager>.Instance.GetString(keyLocalizationDescription);
            }
            _animator.SetBool("Open", true);
            // Stopping the pending close restarts the timer. With a 3 second delay, a second open
            // at 2 s keeps the popup up until 5 s.
            if (_delayCloseCoroutine != null) StopCoroutine(_delayCloseCoroutine);
            _delayCloseCoroutine = StartCoroutine(DelayClose());
        }

        private IEnumerator DelayClose()
        {
            yield return new WaitForSeconds(delayTimeCloseAchieves);
            _animator.SetBool("Open", false);
        }
    }
}
