/*
 * Exposes this object's Button, looked up again on every access.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MarketBuyTutorAll : MonoBehaviour
{
    public Button buttonBuyAll => GetComponent<Button>();
}
