/*
 * Introduces a level: on start the window shows itself and titles its name panel with the
 * localized level prefix, a space and the level number, copied into a shadow text; closing it
 * marks the level as started.
 */
using TMPro;
using Belmera.Common.Localization;
using Belmera.Utils.Singleton;
using UnityEngine;

public class Briefing : Window
{
    [SerializeField] private TextMeshProUGUI textNamePanel;
    [SerializeField] private TextMeshProUGUI textNamePanelShad;

    protected override void Start()
    {
        base.Start();
        Show();
        textNamePanel.text = SceneSingleton<LocalizationManager>.Instance.GetString(((PiratesLevelConfig)SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig).LevelPrefixKey) + " " +
                             ((PiratesLevelConfig)SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig).LevelNum;
        textNamePanelShad.text = textNamePanel.text;

    }
    
    
    public override void Close()
    {
        base.Close();
        // Started is set only after the base close, so the level begins once the briefing is
        // dismissed.
        SceneSingleton<Belmera.Game.Level.Level>.Instance.Started = true;
    }
}
