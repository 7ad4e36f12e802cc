/*
 * Makes a scene object a one-time collectible tied to the active profile. Start hides the object
 * when its per-scene activation key is above 1, then subscribes to level mouse events. A
 * mouse-down on it plays feedback, opens the unlock popup, writes three persistent counters and
 * destroys the object. The click stores 100 under that activation key, so the object is hidden on
 * every later load of the same scene.
 */
using Achieves;
using Option;
using Profile;
using Belmera.Common.Audio;
using Belmera.Common.Events;
using Belmera.Common.Localization;
using Belmera.Common.Profiles;
using Belmera.Game.Level;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UI;
using UnityEngine;
using UnityEngine.SceneManagement;
namespace  Level
{
    public class HiddenObject : MonoBehaviour, IOnLevelMouseHandler
    {
        [SerializeField] private AudioData audio;
        [SerializeField] private ParticleSystem particleSystem;
        [SerializeField] private Resource resourcePersisten;
        [SerializeField] private Sprite spriteHidden;
        [SerializeField, LocalizationKey] private string keyLocalization;
        private void Start()
        {
            var profile = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<PiratesPlayerProfile>();
            // With no active profile the listener is never registered, so the object stays visible
            // but cannot be clicked.
            if (profile == null)
                return;

            if (profile.GetPersistentResourceCount($"Activate{name}{SceneManager.GetActiveScene().name}") > 1)
                gameObject.SetActive(false);

            SceneSingleton<EventManager>.Instance.AddEventListener<LevelMouseEvent>(OnClickToHiddenObject);
        }

        private void OnDestroy()
        {
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelMouseEvent>(OnClickToHiddenObject);
        }

        private void OnClickToHiddenObject(LevelMouseEvent levelMouseEvent)
        {
            // Every instance hears every level mouse event, so only a mouse-down aimed at this
            // object continues.
            if (levelMouseEvent.Target != this || levelMouseEvent.EventSubtype != LevelMouseEventType.MouseDown)
                return;

            if(audio != null)
                SceneSingleton<AudioManager>.Instance.PlaySound(null, audio);

            if (particleSystem != null)
            {
                // The effect is a separate instance at the object's position, so it keeps playing
                // after this object is destroyed below.
                var system = Instantiate(particleSystem, transform.position, Quaternion.identity);
                system.Play();
            }

            var hiddenUI = FindObjectOfType<HiddenObjectUnloced>();
            if (hiddenUI != null)
                hiddenUI.OpenAchieves(spriteHidden, keyLocalization, null);

            var profile = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<PiratesPlayerProfile>();
            var countResource =profile.GetPersistentResourceCount(resourcePersisten.name);
            
            // Adds one to the shared count for this resource, marks it collected in this scene and
            // sets the activation key that Start checks.
            profile.SavePersistentResourceCount(resourcePersisten.name, countResource + 1);
            profile.SavePersistentResourceCount(resourcePersisten.name + SceneManager.GetActiveScene().name, 1);
            profile.SavePersistentResourceCount($"Activate{name}{SceneManager.GetActiveScene().name}", 100);
            
            Destroy(gameObject);
        }

        public int GetMouseHandlerPriority()
        {
            return 1000;
        }
    }
}
