/*
 * Fills the attached text with the string for a localization key, using the scene's localization
 * manager in play mode and the editor lookup otherwise; refreshing on enable and on each gizmo
 * draw keeps the editor view current.
 */
using System;
using Belmera.Common.Localization;
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(TextMeshProUGUI))]
public class LocalizedTextMesh : MonoBehaviour
{
    [SerializeField]
    [LocalizationKey]
    private string _localizationKey;

    private void UpdateText()
    {

        TextMeshProUGUI tmp = this.gameObject.GetComponent<TextMeshProUGUI>();

        // An empty or null key clears the text without any lookup.
        if (string.IsNullOrEmpty(_localizationKey))
        {
            tmp.text = "";
            return;
        }
        string text = Application.isPlaying
            ? SceneSingleton<LocalizationManager>.Instance.GetString(_localizationKey)
            : LocalizationManager.GetStringInEditor(_localizationKey);

        if (text != "")
        {
            tmp.text = text;
            
            // Turns literal backslash-n pairs from the string into real line breaks.
            if (tmp.text != null) tmp.text = tmp.text.Replace("\\n", "\n");
        }
        else tmp.text = "";
        
    }
    
    
    private void OnEnable()
    {
        UpdateText();
    }

    private void UpdateTextInEditor()
    {
        UpdateText();
    }

    private void OnDrawGizmos()
    {
        UpdateTextInEditor();
    }
}
