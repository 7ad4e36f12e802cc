/*
 * Resource indicator that uses Indicator's behaviour unchanged.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SeaBattle
{
    public class TimberStore : Indicator
    {
        
    }
}
