/*
 * Plays the assigned click sound through the audio manager when ClickToggle is called, and nothing
 * when none is set.
 */
using Belmera.Common.Audio;
using Belmera.Utils.Singleton;
using UnityEngine;

public class SoundToggleDifficult : MonoBehaviour
{
    [SerializeField] private AudioData clickToggle;

    public void ClickToggle()
    {
        if (clickToggle != null)
        {
            SceneSingleton<AudioManager>.Instance.PlaySound(null,clickToggle);
        }
    }
}
