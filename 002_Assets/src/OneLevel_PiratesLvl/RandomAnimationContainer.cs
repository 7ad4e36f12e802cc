/*
 * On Awake, hides every listed object and then shows one chosen at random, so exactly one variant
 * stays active.
 */
using System.Collections.Generic;
using UnityEngine;


public class RandomAnimationContainer : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> listGameObject;

    private void Awake()
    {
        for (int i = 0; i < listGameObject.Count; i++)
        {
            listGameObject[i].SetActive(false);
        }
        // The int overload of Random.Range excludes its upper bound, so the index is valid
        // whenever the list has at least one element.
        listGameObject[Random.Range(0,listGameObject.Count)].SetActive(true);
    }
}
