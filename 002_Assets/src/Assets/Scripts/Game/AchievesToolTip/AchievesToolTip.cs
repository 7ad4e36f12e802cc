/*
 * Scene-wide tooltip. A hover handler passes a world point plus icon and texts, and the panel
 * stays visible until CloseToolTipAchieves hides it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Belmera.Utils.Singleton;

namespace Achieves
{
    public class AchievesToolTip : SceneSingleton<AchievesToolTip>
    {
        [SerializeField] private GameObject imageToolTip;
        [SerializeField] private Image imageIcon;
        [SerializeField] private TextMeshProUGUI textName;
        [SerializeField] private TextMeshProUGUI textDescription;
        [SerializeField] private TextMeshProUGUI textCount;

        protected override void Init()
        {
            
        }

        /// <summary>
        /// The world point is projected through Camera.main into screen pixels and assigned as the
        /// panel's position. The strings are shown as given, with no localization done here.
        /// </summary>
        public void CalculateToolTipAchieves(Vector3 worldPoint, Sprite spriteIcon, string name, string description, string count)
        {
            imageToolTip.SetActive(true);
            imageToolTip.transform.position = Camera.main.WorldToScreenPoint(worldPoint);
            
            imageIcon.sprite = spriteIcon;
            textName.text = name;
            textDescription.text = description;
            textCount.text = count;
        }

        public void CloseToolTipAchieves()
        {
            imageToolTip.SetActive(false);
        }
    }
}
