/*
 * Spawns one UIFollow marker per target GameObject as a child of this singleton and destroys it on
 * request. The target-to-marker pairs are tracked in a dictionary.
 */
using System.Collections.Generic;
using Belmera.Utils.Singleton;
using UnityEngine;

public class UIFollowManager : SceneSingleton<UIFollowManager>
{
    [SerializeField]
    private UIFollow uiFollow;

    private Dictionary<GameObject, UIFollow> _dictionaryFollowObject;

    protected override void Init()
    {
        _dictionaryFollowObject = new Dictionary<GameObject, UIFollow>();
    }

    public void ActivateUIFollow(GameObject gameObject, Sprite spriteIcon = null)
    {
        // A target that already has a marker is ignored, so repeated calls create no duplicates.
        if (_dictionaryFollowObject.ContainsKey(gameObject))
        {
            return;
        }

        var current = Instantiate(uiFollow, transform);

        current.Target = gameObject;
        current.SetSpriteIcon(spriteIcon);

        _dictionaryFollowObject.Add(gameObject, current);
    }

    public void DisableUIFollow(GameObject gameObject)
    {
        UIFollow current = null;
        // TryGetValue leaves current null for unknown targets, which then return early.
        _dictionaryFollowObject.TryGetValue(gameObject, out current);

        if (current == null)
        {
            return;
        }

        _dictionaryFollowObject.Remove(gameObject);
        Destroy(current.gameObject);
    }
}
