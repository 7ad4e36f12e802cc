/*
 * Scene-wide meta-map tooltip: SetToolTip lets the screen limiter adjust the requested UI point
 * through a ref argument based on the box's width and height, then shows the box there with the
 * given text; ClosedToolTip hides it.
 */
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ToolTip_MetaMap : SceneSingleton<ToolTip_MetaMap>
{
    [SerializeField] private Image imageToolTip;
    [SerializeField] private TextMeshProUGUI textToolTip;
    
    protected override void Init()
    {
        
    }

    public void SetToolTip(Vector2 pointUI, string textLocalization)
    {
        SceneSingleton<ScreenLimiterUI>.Instance.CalculatePositionLimiter(imageToolTip.transform, pointUI, imageToolTip.rectTransform.rect.width,
            imageToolTip.rectTransform.rect.height, ref pointUI);
        imageToolTip.gameObject.SetActive(true);
        imageToolTip.transform.position = pointUI;
        textToolTip.text = textLocalization;
    }

    public void ClosedToolTip()
    {
        imageToolTip.gameObject.SetActive(false);
    }
}
