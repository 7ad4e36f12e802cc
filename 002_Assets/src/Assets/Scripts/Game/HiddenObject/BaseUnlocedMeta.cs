/*
 * At start, hides the last SpriteRenderer found on this object and its children. It shows that
 * renderer again once the active profile holds at least one resourceUnloc.
 */
using Profile;
using Belmera.Common.Profiles;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class BaseUnlocedMeta : MonoBehaviour
{
    [SerializeField] protected int countResource;
    [SerializeField] protected Resource resourceUnloc;
    protected List<SpriteRenderer> _listSpriteRenderer;

    protected virtual void Start()
    {
        // With no resource set, the list stays null and nothing is hidden.
        if (resourceUnloc == null) return;

        _listSpriteRenderer = new List<SpriteRenderer>();
        _listSpriteRenderer.AddRange(GetComponentsInChildren<SpriteRenderer>());
        // Last throws on an empty list, so at least one SpriteRenderer must be found here.
        _listSpriteRenderer.Last().gameObject.SetActive(false);

        var profile = SceneSingleton<ProfileManager>.Instance
            .GetActiveProfile<PiratesPlayerProfile>();

        if (profile.GetPersistentResourceCount(resourceUnloc.name) < 1) return;
        
        _listSpriteRenderer.Last().gameObject.SetActive(true);
    }
}
