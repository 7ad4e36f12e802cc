/*
 * Single map tooltip. SelectTooltip fills the label and an optional hidden-object row, then starts
 * a coroutine that holds the tooltip at a position derived from a world anchor. CloseToolTip hides
 * the tooltip and stops that coroutine.
 */
using System.Collections;
using Belmera.Utils;
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace LevelMap
{
    /// <summary>
    /// Класс для тулТипов на уровнях
    /// </summary>
    public class ToolTip_levelMap : SceneSingleton<ToolTip_levelMap>
    {
        [SerializeField] private Image imageToolTip;
        [SerializeField] private TextMeshProUGUI textMesh;
        [SerializeField] private Image imageIconHiddenObject;
        [SerializeField] private TextMeshProUGUI textHiddenObject;
        private Vector2 _savePoint;
        
        protected override void Init()
        {
        }
        
        public void SelectTooltip(Transform point, string localization, Sprite spriteHiddenObject, string localizationHiddenObject)
        {
            imageToolTip.gameObject.SetActive(true);
            // Anchors the tooltip half a world unit above the marker.
            _savePoint = point.position + Vector3.up / 2;
            textMesh.text = localization;
            // A null sprite or an empty string hides the row, as BaseLevel passes.
            if (spriteHiddenObject == null || localizationHiddenObject == string.Empty)
            {
                imageIconHiddenObject.gameObject.SetActive(false);
                textHiddenObject.gameObject.SetActive(false);
            }
            else
            {
                imageIconHiddenObject.gameObject.SetActive(true);
                textHiddenObject.gameObject.SetActive(true);
                imageIconHiddenObject.sprite = spriteHiddenObject;
                textHiddenObject.text = localizationHiddenObject;
            }
            StartCoroutine(SetTransform());
        }

        public void CloseToolTip()
        {
            imageToolTip.gameObject.SetActive(false);
            StopAllCoroutines();
        }

        private IEnumerator SetTransform()
        {
            // Computed once per show. The limiter receives the anchor's screen position and the
            // tooltip's width and height, and writes the final position back into _savePoint by
            // ref.
            SceneSingleton<ScreenLimiterUI>.Instance.CalculatePositionLimiter(imageToolTip.transform, Camera.main.WorldToScreenPoint(_savePoint),
                imageToolTip.rectTransform.rect.width, imageToolTip.rectTransform.rect.height, ref _savePoint);
            while (true)
            {
                // Reapplied every frame until CloseToolTip stops all coroutines on this component.
                imageToolTip.transform.position = _savePoint;
                yield return null;
            }
        }
    }
}
