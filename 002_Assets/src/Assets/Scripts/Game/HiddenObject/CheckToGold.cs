/*
 * At start, writes the active profile's count of resourceCount into the child TextMeshPro text
 * with no decimal places.
 */
using Profile;
using Belmera.Common.Profiles;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;

public class CheckToGold : MonoBehaviour
{
    [SerializeField] private Resource resourceCount;

    private void Start()
    {
        var count = SceneSingleton<ProfileManager>.Instance
            .GetActiveProfile<PiratesPlayerProfile>()
            .GetPersistentResourceCount(resourceCount.name);

        GetComponentInChildren<TextMeshProUGUI>().text = count.ToString("f0");
    }
}
