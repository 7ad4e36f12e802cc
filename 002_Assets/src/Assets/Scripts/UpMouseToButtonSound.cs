/*
 * Plays the assigned sound through the audio manager when this object is clicked; with no sound
 * assigned, a click does nothing.
 */
using Belmera.Common.Audio;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.EventSystems;

public class UpMouseToButtonSound: MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    private AudioData soundUpButton;

    public void OnPointerClick(PointerEventData eventData)
    {
        if(soundUpButton != null)
        {
            SceneSingleton<AudioManager>.Instance.PlaySound(null, soundUpButton);
        }
    }
}
