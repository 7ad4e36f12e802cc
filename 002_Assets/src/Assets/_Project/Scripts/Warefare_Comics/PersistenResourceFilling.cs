/*
 * On Start, writes a persistent count of 100 under the resource asset's name in the active
 * profile, so a zero check like ComicsCheck_lvl_27's no longer switches scenes.
 */
using Profile;
using Belmera.Common.Profiles;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;

public class PersistenResourceFilling : MonoBehaviour
{
    [SerializeField]
    private Resource resourceCheckComics;
    // Start is called before the first frame update
    void Start()
    {
        ProfileManager.Instance.GetActiveProfile<PiratesPlayerProfile>()
            .SavePersistentResourceCount(resourceCheckComics.name, 100);
    }
}
