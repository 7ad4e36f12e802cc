/*
 * When the checked state completes, every object in the serialized list is deactivated.
 */
using Belmera.Game.LevelObject;
using System.Collections.Generic;
using UnityEngine;

public class ClosedWorkPointState : SeaBattle.CheckStateToLevelObject
{
    [SerializeField] private List<GameObject> listGameObject;
    protected override void CompleteState()
    {
        for(int i =0; i < listGameObject.Count;i ++)
        {
            listGameObject[i].SetActive(false);
        }
    }
}
