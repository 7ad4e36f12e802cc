/*
 * A MonoBehaviour whose Start and Update do nothing.
 */
using UnityEngine;

public class ButtonUpgradeShip : MonoBehaviour
{
    private void Start()
    {
        
    }

    private void Update()
    {
        
    }
}
