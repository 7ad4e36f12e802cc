/*
 * Shows one sellable resource in the market window, prices it, and trades its units for gold.
 * Start reads the resource's entry price from the level config and the cap and exit price for its
 * market category, then hides the row if the level does not use the resource. Each refresh through
 * FillingContainer rereads the stock and recomputes prices from _sold, the units traded since
 * Start. OnBuyResource removes the resource, adds gold, raises _sold and refreshes, so each trade
 * moves the next unit's price toward the exit price.
 */
using Belmera.Common.Localization;
using Belmera.Game.LevelObject.Inventory;
using Belmera.Game.LevelSaving;
using Belmera.Game.LevelSaving.PersistantState;
using Belmera.Game.Resources;
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Markert
{
    public class MarketContainer : MonoBehaviour
    {
        [SerializeField]
        [LocalizationKey]
        private string keyName = string.Empty;

        [SerializeField]
        private Markert markert;
        [SerializeField]
        private Resource resourceGold;
        [SerializeField]
        private Resource resource;
        [SerializeField]
        private Image iconImage;
        [SerializeField]
        private TextMeshProUGUI nameText;
        [SerializeField]
        private TextMeshProUGUI countResourceText;
        [SerializeField]
        private Button buy;
        [SerializeField]
        private Button buyAll;

        public Button BuyAll { get => buyAll; }

        /// <summary>
        /// Units traded through this row since Start. This is the position on the price curve, and
        /// refreshes never reset it.
        /// </summary>
        private int _sold;
        /// <summary>
        /// Units after which the price stops changing. Start reads it for the row's market
        /// category.
        /// </summary>
        private int _cap;
        private int _exitPrice;
        private int _entryPrice;

        /// <summary>
        /// Stock of the resource as last read by FillingResource. Both buttons act on this count.
        /// </summary>
        private int _countResource;
        /// <summary>
        /// Price of the next single unit and of the whole stock. FillingPrice recomputes both, and
        /// the button listeners read them at click time.
        /// </summary>
        private int _priceOne;
        private int _priceAll;

        private void Start()
        {
            if (nameText != null && keyName != string.Empty)
            {
                nameText.text = SceneSingleton<LocalizationManager>.Instance.GetString(keyName);
            }

            FillingEntryPrice();
            // A category other than these three cases leaves cap and exit price at zero.
            switch (markert)
            {
                case Markert.Raw:
                    {
                        _cap = SceneSingleton<Belmera.Game.Level.Level>.Instance.ResourceShop.RawCap;
                        _exitPrice = SceneSingleton<Belmera.Game.Level.Level>.Instance.ResourceShop.RawExitPrice;
                        break;
                    }
                case Markert.Process:
                    {
                        _cap = SceneSingleton<Belmera.Game.Level.Level>.Instance.ResourceShop.ProcessCap;
                        _exitPrice = SceneSingleton<Belmera.Game.Level.Level>.Instance.ResourceShop.ProcessExitPrice;
                        break;
                    }
                case Markert.Ware:
                    {
                        _cap = SceneSingleton<Belmera.Game.Level.Level>.Instance.ResourceShop.WareCap;
                        _exitPrice = SceneSingleton<Belmera.Game.Level.Level>.Instance.ResourceShop.WareExitPrice;
                        break;
                    }
            }

            _sold = 0;

            // The lambdas read the fields when clicked, not when added, so they use the prices
            // from the latest FillingPrice.
            buy.onClick.AddListener(() => OnBuyResource(_priceOne, 1));
            buyAll.onClick.AddListener(() => {
                buyAll.GetComponent<ButtonClickSound>().PlayButton();
                OnBuyResource(_priceAll, _countResource); 
            });

            buyAll.Select();

            // The row stays active only when the resource appears in the level's OnLevelResources.
            // Otherwise it deactivates itself after its listeners are wired.
            PiratesLevelConfig piratesLevelConfig = (PiratesLevelConfig)SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig;
            for (int i = 0; i < piratesLevelConfig.OnLevelResources.Count; i++)
            {
                if (piratesLevelConfig.OnLevelResources[i].Resource == resource)
                {
                    return;
                }
            }
            gameObject.SetActive(false);
        }

        /// <summary>
        /// The order matters here: FillingPrice depends on the stock count that FillingResource has
        /// just read.
        /// </summary>
        public void FillingContainer()
        {
            FillingResource();
            FillingPrice();
        }

        /// <summary>
        /// Returns the per-unit price for each unit of the current stock, with unit i priced at
        /// curve position _sold + i. These are the same terms FillingPrice adds into _priceAll. The
        /// array is empty when the stock is zero.
        /// </summary>
        public int[] GetAllPriceIndex()
        {
            var prices = new int[_countResource];
            for (int i = 0; i < _countResource; i++)
            {
                prices[i] = CalculatePriceOne(_sold + i);
            }
            return prices;
        }

        private void FillingResource()
        {
            // The stock is reread only when the count label is assigned. Without the label,
            // _countResource keeps its last value.
            if (countResourceText != null)
            {
                _countResource = (int)SceneSingleton<Belmera.Game.Level.Level>.Instance.GetResourceCount(resource);
                countResourceText.text = _countResource.ToString("f0");
            }
        }

        private void FillingPrice()
        {
            _priceOne = CalculatePriceOne(_sold);

            // With no stock, both buttons are disabled, Buy All shows a dash and the icon is drawn
            // at half alpha. _priceAll keeps its old value.
            if (_countResource == 0)
            {
                buy.GetComponentInChildren<TextMeshProUGUI>().text = _priceOne.ToString("f0");
                buy.interactable = false;

                buyAll.GetComponentInChildren<TextMeshProUGUI>().text = "-";
                buyAll.interactable = false;

                iconImage.color = new Color(1, 1, 1, 0.5f);
            }
            else
            {
                buy.interactable = true;
                buyAll.interactable = true;

                iconImage.color = Color.white;
                // Each unit is priced at its own curve position, so selling N at once earns what N
                // consecutive single sales would. Example: with entry 100, exit 20, cap 10, sold 0
                // and stock 2, the total is 100 + 85 = 185.
                _priceAll = 0;

                buy.GetComponentInChildren<TextMeshProUGUI>().text = _priceOne.ToString("f0");

                for (int i = 0; i < _countResource; i++)
                {
                    _priceAll += CalculatePriceOne(_sold + i);
                }

                buyAll.GetComponentInChildren<TextMeshProUGUI>().text = _priceAll.ToString("f0");
            }
        }

        /// <summary>
        /// Takes the EntryPrice of the first OnLevelResources entry for this resource. With no
        /// match, _entryPrice stays zero, but Start then hides the row.
        /// </summary>
        private void FillingEntryPrice()
        {
            PiratesLevelConfig piratesLevelConfig = (PiratesLevelConfig)SceneSingleton<Belmera.Game.Level.Level>.Instance.LevelConfig;
            for (int i = 0; i < piratesLevelConfig.OnLevelResources.Count; i++)
            {
                if (piratesLevelConfig.OnLevelResources[i].Resource == resource)
                {
                    _entryPrice = piratesLevelConfig.OnLevelResources[i].EntryPrice;
                    return;
                }
            }
        }

        #region MathOperation

        /// <summary>
        /// Quadratic in x = sold / cap: (E − X)·x² + 2(X − E)·x + E, where E is the entry price and
        /// X the exit price. It equals E at x = 0 and reaches X at x = 1 with zero slope, and the
        /// result is rounded up. Example: E 100, X 20, cap 10, sold 5 gives x 0.5, then 20 − 80 +
        /// 100 = 40. Past the cap the price stays flat at X.
        /// </summary>
        private int CalculatePriceOne(int sold)
        {
            if (sold <= _cap)
            {
                return Mathf.CeilToInt((_entryPrice - _exitPrice) * Mathf.Pow((float)sold / _cap, 2.0f) + 2.0f * (_exitPrice - _entryPrice) * ((float)sold / _cap) + _entryPrice);
            }
            else
            {
                return _exitPrice;
            }
        }

        #endregion


        /// <summary>
        /// Функция совершает покупку ресурсов
        /// </summary>
        private void OnBuyResource(int price, int buyCountResource)
        {
            // With no stock the call does nothing. This is why MarketManager.BuyAll can invoke
            // every row's Buy All, including empty rows.
            if (_countResource <= 0)
                return;

            // Only the first ResourceIndicator found for this resource plays its animation.
            foreach (var resourceIndicator in FindObjectsOfType<ResourceIndicator>())
            {
                if (resourceIndicator.Resource == resource)
                {
                    resourceIndicator.StartAnimationResource();
                    break;
                }
            }

            // _sold is raised before the refresh so that later prices move along the curve.
            _sold += buyCountResource;

            // The resource is removed, then gold is added at the price computed before this trade.
            SceneSingleton<Belmera.Game.Level.Level>.Instance.ModifyResourceCount(resource, -buyCountResource, false);
            SceneSingleton<Belmera.Game.Level.Level>.Instance.ModifyResourceCount(resourceGold, price, false);
            
            FillingContainer();
        }
    }
}
