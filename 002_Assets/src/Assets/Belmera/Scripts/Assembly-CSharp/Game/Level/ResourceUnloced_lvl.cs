/*
 * On Start, moves "Comics_5_Unloced" from 0 to 1 in the active profile. CheckToCollect then shows
 * its unlock window for that value.
 */
using Belmera.Common.Profiles;
using Belmera.Utils.Singleton;
using UnityEngine;
using Profile;

public class ResourceUnloced_lvl : MonoBehaviour
{
    private void Start()
    {
        var player = SceneSingleton<ProfileManager>.Instance.GetActiveProfile<PiratesPlayerProfile>();
        if (player.GetPersistentResourceCount("Comics_5_Unloced") == 0)
        {
            player.SavePersistentResourceCount("Comics_5_Unloced", 1);
        }
    }
}
