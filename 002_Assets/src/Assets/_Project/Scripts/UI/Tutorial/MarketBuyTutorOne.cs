/*
 * Dispatches a ClickToMarketBuy tutorial event carrying indexTutor whenever this object's Button
 * is clicked.
 */
using Level.Tutorial;
using Belmera.Common.Events;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MarketBuyTutorOne : MonoBehaviour
{
    [SerializeField] private int indexTutor;

    private Button _buttonOneBuy;
    /// <summary>
    /// Looks up the Button on each access, separately from the cached field.
    /// </summary>
    public Button buttonBuyOne => GetComponent<Button>();

    private void Start()
    {
        _buttonOneBuy = GetComponent<Button>();

        _buttonOneBuy.onClick.AddListener(() =>
        {
            EventManager.Instance.DispatchEvent(
                new TutorialEvent(TutorialEventType.ClickToMarketBuy, indexTutor));
        });
    }
}
