/*
 * When the pointer enters this object's Button while it is interactable, fills the market tooltip
 * with the container's prices and their total. The tooltip closes when the pointer leaves.
 */
using Level;
using Markert;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DeteckButtonAllMarket : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    private Button _buttonAll;
    private MarketContainer _marketContainer;

    private void Start()
    {
        _marketContainer = GetComponentInParent<MarketContainer>();
        _buttonAll = GetComponent<Button>();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!_buttonAll.interactable)
        {
            return;
        }

        var toolTip = SceneSingleton<ToolTip_Market>.Instance;
        var indexPrice = _marketContainer.GetAllPriceIndex();

        if(indexPrice.Length == 0)
        {
            return;
        }

        int summAll = 0;
        bool isMoreFinish = indexPrice.Length >= 4;
        bool isLead = false;


        toolTip.SetPosition(eventData.position);

        // A single price is shown as its own row and again as the total, with SetThree called
        // between them.
        if (indexPrice.Length == 1)
        {
            toolTip.SetContainer(0, indexPrice[0], false);
            toolTip.SetThree();
            toolTip.SetContainer(0, indexPrice[0], true);
        }
        else
        {
            for (int i = 0; i < indexPrice.Length; i++)
            {
                // With four or more prices, indices from 3 up to Length - 3 are folded: they are
                // added to the sum but not shown, and SetThree is called once for the first of
                // them. Six prices show 0, 1, 2, 4 and 5 and fold 3; four or five prices fold
                // none.
                if (isMoreFinish && i > 2 && i < indexPrice.Length - 2)
                {
                    if (!isLead)
                    {   
                        isLead = true;
                        toolTip.SetThree();
                    }
                    summAll += indexPrice[i];
                    continue;
                }
                summAll += indexPrice[i];
                toolTip.SetContainer(i, indexPrice[i], false);

                if (indexPrice.Length - 1 == i)
                {
                    toolTip.SetStrip();
                }
            }
            // The total row takes the last index and the sum of every price, folded ones included.
            toolTip.SetContainer(indexPrice.Length - 1, summAll, true);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        SceneSingleton<ToolTip_Market>.Instance.ClosedToolTip();
    }
}
