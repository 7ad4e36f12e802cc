/*
 * Window that plays an optional sound after the base Show, each time it opens.
 */
using Belmera.Common.Audio;
using Belmera.Game.LevelObject.Components.AudioComponent;
using Belmera.Utils.Singleton;
using UnityEngine;

public class UnlocedCollector_lvl : Window
{
    [SerializeField] private AudioData soundOpenPanel;
    
    public override void Show()
    {
        base.Show();
        if (soundOpenPanel != null)
            SceneSingleton<AudioManager>.Instance.PlaySound(null, soundOpenPanel);
    }
}
