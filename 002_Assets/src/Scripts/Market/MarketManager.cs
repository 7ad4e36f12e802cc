/*
 * Market window. Opening it pauses the level, refreshes every MarketContainer row, and disables
 * the market and pause buttons until Close undoes all three. BuyAll sells the full stock of every
 * row in one action. The rows are the serialized list plus those found among the children in
 * Start.
 */
using Level;
using Belmera.Common.Audio;
using Belmera.Common.Profiles;
using Belmera.Utils.Singleton;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Markert
{
    public class MarketManager : Window
    {
        [SerializeField]
        private AudioData audioData;
        [SerializeField]
        private Button buttonMarket;

        [SerializeField]
        private List<MarketContainer> listMarketContainer;

        private ClickToPause _clickToPause;

        protected override void Start()
        {
            base.Start();
            // Children are appended to whatever the inspector list already holds.
            listMarketContainer.AddRange(GetComponentsInChildren<MarketContainer>());

            buttonMarket.onClick.AddListener(() =>
            {
                Show();
            });

            _clickToPause = FindObjectOfType<ClickToPause>();
        }

        /// <summary>
        /// Открыть панель магазина
        /// </summary>
        public override void Show()
        {
            base.Show();
            if (audioData != null)
            {
                SceneSingleton<AudioManager>.Instance.PlaySound(null, audioData);
            }

            SceneSingleton<Belmera.Game.Level.Level>.Instance.Paused = true;

            // Rows are refreshed on every open because the stock can change while the window is
            // closed.
            for (int i = 0; i < listMarketContainer.Count; i++)
            {
                listMarketContainer[i].FillingContainer();
            }

            buttonMarket.interactable = false;

            SceneSingleton<ToolTipBuildings>.Instance.DisableToolTip();
            SceneSingleton<Tooltip>.Instance.Hide();

            if (_clickToPause != null)
            {
                _clickToPause.ButtonPause.interactable = false;
            }
        }

        /// <summary>
        /// Продать всё
        /// </summary>
        public void BuyAll()
        {
            // Each row is refreshed first so its Buy All listener reads current stock and totals.
            // onClick.Invoke runs the listeners directly, so it also fires on rows whose button is
            // disabled, where OnBuyResource returns early.
            for (int i = 0; i < listMarketContainer.Count; i++)
            {
                listMarketContainer[i].FillingContainer();
                listMarketContainer[i].BuyAll.onClick.Invoke();
            }
        }

        /// <summary>
        /// Закрыть панель магазина
        /// </summary>
        public override void Close()
        {
            base.Close();

            // Clears the pause that Show set and makes the market and pause buttons usable again.
            SceneSingleton<Belmera.Game.Level.Level>.Instance.Paused = false;

            buttonMarket.interactable = true;

            if (_clickToPause != null)
            {
                _clickToPause.ButtonPause.interactable = true;
            }
        }
    }
}
