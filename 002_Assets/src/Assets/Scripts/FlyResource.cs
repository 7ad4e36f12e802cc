/*
 * Spawns resource coins that fly from a level object, or from a given point, to a matching
 * on-screen target, then dispatches a tutorial event. Each public entry finds its target
 * differently: a ResourceIndicator for the resource, a battle Indicator for it, or the level map
 * upgrade button. All of them hand off to CreateCoins, which instantiates the coins and starts
 * their flight. Only the ResourceIndicator path passes a callback to run on arrival.
 */
using System;
using System.Collections.Generic;
using SeaBattle;
using Belmera.Common.Events;
using Belmera.Game.Level;
using Belmera.Game.LevelObject;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using UnityEngine;

public class FlyResource : MonoBehaviour
{
    [SerializeField]
    private float moveTime = 2f;
    [SerializeField]
    private float getRadiusTime = .5f;
    [SerializeField]
    private int indexFlyTutor;

    /// <summary>
    /// Number of coins per call; it stays 1 because it is not serialized.
    /// </summary>
    private int _count = 1;

    [SerializeField]
    private Coin coinPrefab;

    public void CreateCoinsResourceIndicator(Resource resource, Transform pointCreate = null)
    {
        // The first indicator whose resource matches becomes the target. It is flagged as having a
        // resource in flight, and its StartAnimationResource becomes the arrival callback. With no
        // match, no coins are created.
        var coinIndicator = FindObjectsOfType<ResourceIndicator>();
        var addResource = default(Action); 
        Transform target = null;

        for (int i = 0; i < coinIndicator.Length; i++)
        {
            if (coinIndicator[i].Resource == resource)
            {
                target = coinIndicator[i].transform;
                addResource = coinIndicator[i].StartAnimationResource;
                coinIndicator[i].IsFlyResource = true;
                break;
            }
        }

        if (target == null)
        {
            return;
        }

        CreateCoins(target, resource.SpriteResource, moveTime, getRadiusTime, addResource, pointCreate);
    }

    public void CreateCoinsBattleShip(Resource resource, Transform pointCreate = null)
    {
        var coinIndicator = FindObjectsOfType<Indicator>();
        var addResource = default(Action);
        Transform target = null;

        for (int i = 0; i < coinIndicator.Length; i++)
        {
            if (coinIndicator[i].Resource == resource)
            {
                target = coinIndicator[i].transform;
                break;
            }
        }

        if (target == null)
        {
            return;
        }

        // addResource is still null here, so these coins arrive without a callback.
        CreateCoins(target, resource.SpriteResource, moveTime, getRadiusTime, addResource, pointCreate);
    }


    public void CreateCoinsLevelMap(Resource resource, Transform pointCreate = null)
    {
        var coinIndicator = FindObjectOfType<ButtonUpgradeShipLevelMap>();
        var addResource = default(Action);
        Transform target = coinIndicator.gameObject.transform;
    
        CreateCoins(target, resource.SpriteResource, moveTime, getRadiusTime, addResource, pointCreate);
    }

    private void CreateCoins(Transform target, Sprite resourceFly, float moveTime, float getRadiusTime, Action addResource , Transform pointCreate = null)
    {
        var coins = new List<Coin>();

        for (int i = 0; i < _count; i++)
        {
            var coin = Instantiate(coinPrefab);
            // Without pointCreate, coins start at the parent level object's position.
            coin.transform.position = pointCreate == null? GetComponentInParent<Belmera.Game.LevelObject.LevelObject>().transform.position: pointCreate.transform.position;
            coin.Image.sprite = resourceFly;
            coins.Add(coin);
        }

        for (int i = 0; i < coins.Count; i++)
        {
            coins[i].ScaleToMove(getRadiusTime, moveTime, target);
            // Assigning the callback after ScaleToMove still takes effect, because Coin reads it
            // only at the end of its move.
            coins[i].OnFlyToResourceUI = addResource;
        }    

        // Dispatched once per call, not once per coin, carrying indexFlyTutor.
        SceneSingleton<EventManager>.Instance.DispatchEvent(new Level.Tutorial.TutorialEvent(Level.Tutorial.TutorialEventType.FlyResource, indexFlyTutor));
    }
}
