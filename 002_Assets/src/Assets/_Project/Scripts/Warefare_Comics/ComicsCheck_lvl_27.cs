/*
 * On Awake, switches to the comics scene when the active profile's persistent count, stored under
 * the resource asset's name, is zero.
 */
using Profile;
using Belmera.Common.Profiles;
using Belmera.Common.SceneManagement;
using Belmera.Game.Resources;
using Belmera.Utils;
using Belmera.Utils.Singleton;
using UnityEngine;

public class ComicsCheck_lvl_27 : MonoBehaviour
{
    [SerializeField]
    private Resource resourceCheckComics;
    
    [SerializeField]
    private SceneField sceneComics;
    
    private void Awake()
    {
        // Keyed by the asset name, so renaming the Resource asset changes which saved count is
        // read.
        var valueResource = ProfileManager.Instance.GetActiveProfile<PiratesPlayerProfile>()
            .GetPersistentResourceCount(resourceCheckComics.name);

        if (valueResource == 0)
        {
            SceneSwitcher.Instance.SwitchScene(sceneComics);
        }
    }
}
