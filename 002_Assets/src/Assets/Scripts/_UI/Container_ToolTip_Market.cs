/*
 * Fills a market tooltip row with two integer counts written without decimals, such as 12 for 12,
 * and exposes its background image to other code.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Container_ToolTip_Market : MonoBehaviour
{
    [SerializeField]
    private Image image_BackGround;
    [SerializeField]
    private TextMeshProUGUI textOneCount;
    [SerializeField]
    private TextMeshProUGUI textLastCount;

    public Image ImageBackGround => image_BackGround;

    public void SelectOneLastCountText(int index, int countIndex)
    {
        textOneCount.text = index.ToString("f0");
        textLastCount.text = countIndex.ToString("f0");
    }
}
