/*
 * Plays an AudioData clip through the scene AudioManager when its Button is clicked. When
 * isCheckButtonNone is set, Start turns off the button's keyboard and controller navigation.
 * Pointer clicks and PlayButton skip the sound while the button is not interactable.
 * ClickToPauseButton plays it regardless.
 */
using Belmera.Common.Audio;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ButtonClickSound : MonoBehaviour, IPointerClickHandler
{
    [SerializeField] private bool isCheckButtonNone = true;
    [SerializeField]
    private AudioData audioData;
    private Button _button;

    private void Start()
    {
        _button = GetComponent<Button>();
        if (!isCheckButtonNone)
        {
            return;
        }
        // Navigation is a struct, so it has to be copied, changed and assigned back for the change
        // to reach the button.
        Navigation tempNavigation = _button.navigation;
        tempNavigation.mode = Navigation.Mode.None;
        _button.navigation = tempNavigation;
    }

    public void PlayButton()
    {
        // Before Start has cached the button, _button is null and the interactable check is
        // skipped, so the sound still plays.
        if (_button != null && !_button.interactable)
        {
            return;
        }
        if (audioData != null)
        {
            SceneSingleton<AudioManager>.Instance.PlaySound(null, audioData);
        }
    }

    public void ClickToPauseButton()
    {
        if (audioData != null)
        {
            SceneSingleton<AudioManager>.Instance.PlaySound(null, audioData);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (_button != null && !_button.interactable)
        {
            return;
        }
        if (audioData != null)
        {
            SceneSingleton<AudioManager>.Instance.PlaySound(null, audioData);
        }
    }
}
