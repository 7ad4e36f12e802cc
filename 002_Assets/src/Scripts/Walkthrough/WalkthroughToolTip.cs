/*
 * Scene-wide walkthrough tooltip that each call shows or hides; showing also sets its text and
 * places it 50 units above the given transform along world y.
 */
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WalkthroughToolTip : SceneSingleton<WalkthroughToolTip>
{
    [SerializeField] private GameObject toolTip;
    [SerializeField] private TextMeshProUGUI textToolTip;

    protected override void Init()
    {
        
    }

    public void SelectToolTip(bool isActiv, string textLocalization, Transform point)
    {
        toolTip.SetActive(isActiv);
        if (isActiv)
        {
            textToolTip.text = textLocalization;
            toolTip.transform.position = point.position + Vector3.up * 50;
        }
    }
}
