/*
 * Debug control that stays active only when a PirateCheat.txt file exists in the streaming assets
 * folder; otherwise it hides itself and the single-level cheat button. Its own button opens every
 * listed level. NextOneLvl opens only the first listed level whose persistent resource count in
 * the active profile is below 1. Both then reload the current scene.
 */
using System.Collections.Generic;
using System.IO;
using LevelMap;
using Profile;
using Belmera.Common.Profiles;
using Belmera.Common.SceneManagement;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CheatNextlvl : MonoBehaviour
{
    [SerializeField]
    private List<BaseLevel> listLevel;

    [SerializeField]
    private Button buttonCheat_One_lvl; 

    private Button _buttonNextlvl;

    void Start()
    {
        // The check runs once in Start, so adding the file later takes effect only after the scene
        // reloads.
        if (!File.Exists(Path.Combine(Application.streamingAssetsPath, "PirateCheat.txt")))
        {
            gameObject.SetActive(false);
            buttonCheat_One_lvl.gameObject.SetActive(false);
            return;
        }
        _buttonNextlvl = GetComponent<Button>();
        _buttonNextlvl.onClick.AddListener(NextLvl);
    }

    public void NextOneLvl()
    {
        PiratesPlayerProfile piratesPlayerProfile = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<PiratesPlayerProfile>();
        for (int i = 0; i < listLevel.Count; i++)
        {
            // A level whose resource count is already 1 or more is skipped, so repeated calls open
            // the levels one at a time in list order.
            if (piratesPlayerProfile.GetPersistentResourceCount((listLevel[i].ResourceLevel).name) >= 1)
            {
                continue;
            }
            listLevel[i].Openlvl();
            break;
        }
        // The scene reloads even when every level was skipped and none was opened.
        SceneSingleton<SceneSwitcher>.Instance.SwitchScene(SceneManager.GetActiveScene().name);
    }

    private void NextLvl()
    {
        for (int i = 0; i < listLevel.Count; i++)
        {
            listLevel[i].Openlvl();
        }
        SceneSingleton<SceneSwitcher>.Instance.SwitchScene(SceneManager.GetActiveScene().name);
    }
}
