/*
 * A purchase button that spends a configured resource amount and passes a colonist count to the
 * parent ColonialManager. Start caches the parent manager and the Button, wires up the click and
 * shows the price. On click the level's stock is checked against the absolute cost. If the stock
 * is too low, a no-resource tooltip is shown and nothing else happens. Otherwise a sound plays,
 * the resource is changed, the manager's callback fires, the parent ManadgerItem_UI closes and a
 * tutorial click event is sent. Moving the pointer off the button hides the tooltip.
 */
using Colonial;
using Belmera.Common.Audio;
using Belmera.Common.Events;
using Belmera.Constants;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Level.Tutorial;

namespace Colonial
{
    public class ColonialButton_UI : MonoBehaviour, IPointerExitHandler
    {
        [SerializeField]
        private int indexClickTutor;

        [SerializeField]
        private TaskCost resourceGold_lvl_Value;

        [SerializeField]
        private TextMeshProUGUI textMeshPro;

        [SerializeField]
        private int countColonist;

        [SerializeField]
        private AudioData audioData;

        [SerializeField]
        private Belmera.Game.TaskManagement.Task task;
        private ColonialManager _colonialManager;
        private Button _buttonCreateColonist;

        private void Start()
        {
            _colonialManager = GetComponentInParent<ColonialManager>();

            _buttonCreateColonist = GetComponent<Button>();
            _buttonCreateColonist.onClick.AddListener(OnClickButton);

            if (textMeshPro != null)
            {
                // Abs shows the price as a positive amount whatever sign is stored, and "f0" drops
                // decimals, so a cost of -25.0 is shown as 25.
                textMeshPro.text = Mathf.Abs(resourceGold_lvl_Value.ResourceCount).ToString("f0");
            }
        }

        /// <summary>
        /// Builds a new list on each call that holds this button's single cost entry.
        /// </summary>
        public System.Collections.Generic.List<TaskCost> GetListTaskCost()
        {
            var list = new System.Collections.Generic.List<TaskCost>();
            list.Add(resourceGold_lvl_Value);
            return list;
        }

        private void OnClickButton()
        {
            // The check uses the absolute cost, so a stored cost of -25 needs at least 25 of the
            // resource on hand.
            if (Belmera.Game.Level.Level.Instance.GetResourceCount(resourceGold_lvl_Value.Resource) < Mathf.Abs(resourceGold_lvl_Value.ResourceCount))
            {
                ToolTipBuildings.Instance.CalculateNoResource(task, transform);
                return;
            }

            if (audioData != null)
            {
                AudioManager.Instance.PlaySound(null, audioData);
            }

            // The raw ResourceCount is passed here rather than its absolute value, so the stored
            // sign decides whether the level's count goes down or up.
            Belmera.Game.Level.Level.Instance.ModifyResourceCount(resourceGold_lvl_Value.Resource, resourceGold_lvl_Value.ResourceCount);

            // The null-conditional call skips notification when no listener is attached, but by
            // then the resource has already been changed.
            _colonialManager.onClickToButton?.Invoke(countColonist);

            GetComponentInParent<ManadgerItem_UI>().CloseButton();

            // indexClickTutor tells the tutorial which click step this button reports.
            EventManager.Instance.DispatchEvent(new TutorialEvent(TutorialEventType.Click, indexClickTutor));
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            ToolTipBuildings.Instance.DisableToolTip();
        }
    }
}
