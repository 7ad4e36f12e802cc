/*
 * Shows a fear icon over a colonist and plays an optional sound when its level object enters the
 * configured state, and hides the icon once the object reaches the Idle state; any other state
 * leaves the icon as it is.
 */
using Belmera.Common.Audio;
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.UI;

public class CheckToFear_Colonist : MonoBehaviour
{
    [SerializeField]
    private string nameState;
    [SerializeField]
    private Image imageIconFear;
    [SerializeField]
    private AudioData soundFear;
    private LevelObject _levelObject;

    private void Start()
    {
        SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnCurrentLevelObject);
        // Looks on this object and its parents, so the component may sit below the level object.
        _levelObject = GetComponentInParent<LevelObject>();
    }

    private void OnDestroy()
    {
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnCurrentLevelObject);
    }

    private void OnCurrentLevelObject(LevelObjectEvent levelObjectEvent)
    {
        if (_levelObject != levelObjectEvent.Target)
        {
            return;

        }
        if (levelObjectEvent.Target.CurrentStateName == nameState)
        {
            if (soundFear != null)
            {
                SceneSingleton<AudioManager>.Instance.PlaySound(null, soundFear);
            }
           
            imageIconFear.gameObject.SetActive(true);
        }
        else if("Idle" == levelObjectEvent.Target.CurrentStateName)
        {
            // Hiding only when the icon is active skips a needless SetActive on repeated Idle
            // events.
            if (imageIconFear.isActiveAndEnabled)
            {
                imageIconFear.gameObject.SetActive(false);
            }
        }
    }
}
