/*
 * Serializable entry holding one localization key; CalculateComics writes its localized string
 * into the given text component, once per page shown by DialogManager.
 */
using Belmera.Common.Localization;
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;

[System.Serializable]
public class ComicsContainer
{
    [SerializeField][LocalizationKey]
    private string keyLocalization;
    
    public void CalculateComics(TextMeshProUGUI textMeshProUgui)
    {
        textMeshProUgui.text =SceneSingleton<LocalizationManager>.Instance.GetString(keyLocalization);
    }
    
}
