/*
 * Builds a market tooltip from prefab copies parented under one panel image, then tears it down
 * again. Callers place the panel and then append rows, separators and three-marker texts in the
 * order they should appear. Every copy is recorded in one list, so ClosedToolTip can hide the
 * panel and destroy all of them together.
 */
using Belmera.Utils.Singleton;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Level
{
    public class ToolTip_Market : SceneSingleton<ToolTip_Market>
    {
        [SerializeField] Image imageToolTip = null;
        [SerializeField] Container_ToolTip_Market _containerToolTipMarket;
        [SerializeField] Image imageStrip;
        [SerializeField] TextMeshProUGUI textThree;
        List<GameObject> _listGameObject = null;

        protected override void Init()
        {
            _listGameObject = new List<GameObject>();
        }

        public void SetPosition(Vector3 pointUI)
        {
            // Places the panel 165 units to the left of the given UI point.
            imageToolTip.transform.position = pointUI + Vector3.left * 165f;
        }

        public void SetThree()
        {
            // Unlike SetContainer, this does not activate the panel, so the panel stays hidden
            // until a container row is added.
            TextMeshProUGUI textMeshProUGUI = Instantiate(textThree, imageToolTip.transform);
            _listGameObject.Add(textMeshProUGUI.gameObject);
        }

        public void SetContainer(int index, int countIndex, bool isBackGround = false)
        {
            imageToolTip.gameObject.SetActive(true);
            Container_ToolTip_Market containerToolTipMarket = Instantiate(_containerToolTipMarket, imageToolTip.transform);
            // The row number is shown one-based: index 0 displays as 1, next to countIndex.
            containerToolTipMarket.SelectOneLastCountText((index + 1), countIndex);
            _listGameObject.Add(containerToolTipMarket.gameObject);
            if (isBackGround)
            {
                containerToolTipMarket.ImageBackGround.enabled = true;
            }
        }

        public void SetStrip()
        {
            Image strip = Instantiate(imageStrip, imageToolTip.transform);
            _listGameObject.Add(strip.gameObject);
        }

        public void ClosedToolTip()
        {
            imageToolTip.gameObject.SetActive(false);
            for (int i = 0; i < _listGameObject.Count; i++)
            {
                // Destroying and then clearing leaves the list empty for the next build, so later
                // calls do not touch objects that are already gone.
                Destroy(_listGameObject[i]);
            }
            _listGameObject.Clear();
        }
    }
}
