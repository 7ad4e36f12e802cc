/*
 * Toggles the map's resource panel. The close button closes every container of the parent
 * ResourceManager and slides this panel to local y 0. The open button reopens them and slides back
 * to the position saved at close. Each press disables its button, and the visible buttons swap
 * only when the slide ends.
 */
using System.Collections;
using Belmera.Common.Audio;
using Belmera.Game.LevelObject.Components.AudioComponent;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.UI;

namespace TopPanel
{
    /// <summary>
    /// открытие закрытие ресурсов на карте
    /// </summary>
    public class ContainerButton : MonoBehaviour
    {
        [SerializeField] private AudioData audioData;
        [SerializeField] private float timeAnimation = 0.45f;
        [SerializeField] private Button buttCloseContainer;
        [SerializeField] private Button buttOpenContainer;
        
        /// <summary>
        /// Found in Start among the parents, so this component must sit under a ResourceManager.
        /// </summary>
        private ResourceManager _resourceManager;
        private bool _isClose;
        private Vector3 _savePoint;
        public Button ButtCloseContainer => buttCloseContainer;
        
        private Coroutine _saveCoroutine;

        private void Start()
        {
            _resourceManager = GetComponentInParent<ResourceManager>();
            buttCloseContainer.onClick.AddListener(() =>
            {
                if (audioData != null)
                    SceneSingleton<AudioManager>.Instance.PlaySound(null, audioData);
                for (int i = 0; i < _resourceManager.ListResourceContainer.Count; i++)
                {
                    _resourceManager.ListResourceContainer[i].OpenCloseContainerResource(false); 
                }
                // Remembered so the open button returns the panel to exactly this position.
                _savePoint = transform.localPosition;
                _saveCoroutine = StartCoroutine(Animation(new Vector3(transform.localPosition.x, 0, transform.localPosition.z), false));
                buttCloseContainer.interactable = false;

            });

            buttOpenContainer.onClick.AddListener(() =>
            {
                if (audioData != null)
                    SceneSingleton<AudioManager>.Instance.PlaySound(null, audioData);
                for (int i = 0; i < _resourceManager.ListResourceContainer.Count; i++)
                {
                    _resourceManager.ListResourceContainer[i].OpenCloseContainerResource(true); 
                }
                _saveCoroutine = StartCoroutine(Animation(_savePoint, true));
                buttOpenContainer.interactable = false;
            });
        }

        private IEnumerator Animation(Vector3 endPoint, bool isOpen)
        {
            // Runs inside StartCoroutine before _saveCoroutine is reassigned, so it waits on the
            // previous slide. On the first slide the field is null, which waits one frame.
            yield return _saveCoroutine;
            var time = 0f;
            Vector3 startPoint = transform.localPosition;
            while (time < timeAnimation)
            {
                time += Time.deltaTime;
                // Vector3.Lerp clamps t at 1, so the last step lands exactly on endPoint even when
                // time passes timeAnimation, for example 0.46 against 0.45.
                transform.localPosition = Vector3.Lerp(startPoint, endPoint, time / timeAnimation);
                yield return null;
            }

            // After closing, only the open button is shown and usable.
            if (isOpen == false)
            {
                buttCloseContainer.gameObject.SetActive(false);
                buttOpenContainer.gameObject.SetActive(true);
                buttOpenContainer.interactable = true;
                yield break;
            }
            // After opening, the close button is restored and the open button hidden.
            buttCloseContainer.gameObject.SetActive(true);
            buttCloseContainer.interactable = true;
            buttOpenContainer.gameObject.SetActive(false);
        }
    }
}
