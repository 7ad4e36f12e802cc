/*
 * Shows how many of the listed colonists are idle out of how many are active, as text such as 2/5.
 * The text refreshes on any level object event whose target is a listed colonist.
 */
using Belmera.Common.Events;
using Belmera.Game.LevelObject;
using Belmera.Utils.Singleton;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class TextCountColonist : MonoBehaviour
{
    [SerializeField] private List<LevelObject> listColonist;
    private TextMeshProUGUI _textCountColonials;
    
    private void Start()
    {
        SceneSingleton<EventManager>.Instance.AddEventListener<LevelObjectEvent>(OnCurrentStateCheck);
        _textCountColonials = GetComponent<TextMeshProUGUI>();
    }

    private void OnDestroy()
    {
        SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObjectEvent>(OnCurrentStateCheck);
    }

    private void OnCurrentStateCheck(LevelObjectEvent levelObjectEvent)
    {
        if(!listColonist.Contains(levelObjectEvent.Target)) return;
        int countActive = 0;

        for (int i = 0; i < listColonist.Count; i++)
        {
            // Only active colonists whose state is named Idle count as available.
            if (!listColonist[i].isActiveAndEnabled || listColonist[i].CurrentStateName != "Idle") continue;
            countActive += 1;
        }
        
        SetText(countActive);
    }

    private void SetText(int currentColonist)
    {
        int countColonist = 0;
        
        // The total counts active colonists only, so disabled ones drop out of both numbers.
        for (int i = 0; i < listColonist.Count; i++)
        {
            if(!listColonist[i].isActiveAndEnabled) continue;
            countColonist += 1;
        }
        
        _textCountColonials.text = currentColonist + "/" + countColonist;
    }
}
