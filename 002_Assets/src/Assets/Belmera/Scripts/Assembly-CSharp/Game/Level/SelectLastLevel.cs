/*
 * Picks where the map starts on Start. A newly completed expedition chest takes the camera first.
 * Then the first level without progress is selected, or the last level when every level has
 * progress.
 */
using Profile;
using System.Collections.Generic;
using System.Linq;
using LevelMap;
using MoveCamera;
using Belmera.Common.Profiles;
using Belmera.Utils.Singleton;
using UnityEngine;

/// <summary>
/// Скрипт для алегенда, выбор последнего уровеня
/// </summary>
public class SelectLastLevel : MonoBehaviour
{
    [SerializeField] private List<BaseLevel> listLevel;
    [SerializeField] private List<ExpeditionLevel> listExpeditionLevel;

    private void Start()
    {
        var player = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<PiratesPlayerProfile>();
        var isAllComplete = true;
        bool isFoundMapTreacher = false;
        // First() throws on an empty expedition list. The value is used only when a match is
        // found.
        var expeditionToOpen = listExpeditionLevel.First();
        for (int i = 0; i < listExpeditionLevel.Count; i++)
        {
            // IsCheckExpeditionOpen marks the chest as opened. Breaking on the first true leaves
            // any later chests for a later Start.
            if (listExpeditionLevel[i].IsCheckExpeditionOpen())
            {
                expeditionToOpen = listExpeditionLevel[i];
                isFoundMapTreacher = true;
                break;
            }
        }

        if (isFoundMapTreacher)
        {
            SceneSingleton<ToMoveCamera>.Instance.MoveCameraObject(expeditionToOpen.transform,() =>
            {
                expeditionToOpen.AnimationChest();
            });
        }

        for (int i = 0; i < listLevel.Count; i++)
        {
            if (player.GetPersistentResourceCount(listLevel[i].ResourceLevel.name) <= 0)
            {
                isAllComplete = false;
                listLevel[i].Select();
                // While a chest is animating, the level is still selected but the camera stays on
                // the chest.
                if (isFoundMapTreacher)
                {
                    break;
                }
                SceneSingleton<ToMoveCamera>.Instance.MoveCameraObject(listLevel[i].transform);
                break;
            }
        }

        if (isAllComplete)
        {
            listLevel.Last().Select();
            if (!isFoundMapTreacher)
            {
                SceneSingleton<ToMoveCamera>.Instance.MoveCameraObject(listLevel.Last().transform);
            }
        }
    }
}
