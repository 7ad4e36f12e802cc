/*
 * Same reveal as BaseUnlocedMeta, but the hidden last sprite appears only when the profile holds
 * at least countResource of resourceUnloc. The base Start is replaced, not called.
 */
using Profile;
using Belmera.Common.Profiles;
using Belmera.Utils.Singleton;
using System.Linq;

public class UnlockHiddenObjectMeta : BaseUnlocedMeta
{
    protected override void Start()
    {
        if (resourceUnloc == null) return;

        _listSpriteRenderer = new System.Collections.Generic.List<UnityEngine.SpriteRenderer>();
        _listSpriteRenderer.AddRange(GetComponentsInChildren<UnityEngine.SpriteRenderer>());
        _listSpriteRenderer.Last().gameObject.SetActive(false);

        var profile = SceneSingleton<ProfileManager>.Instance
            .GetActiveProfile<PiratesPlayerProfile>();

        // For example, countResource 3 and a count of 2 leave the sprite hidden.
        if (profile.GetPersistentResourceCount(resourceUnloc.name) < countResource) return;

        _listSpriteRenderer.Last().gameObject.SetActive(true);
    }
}
