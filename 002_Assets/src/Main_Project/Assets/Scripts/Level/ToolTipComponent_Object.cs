/*
 * Shows a localized name tooltip at this transform while the pointer is over this object's
 * LevelObject, and hides it on mouse-out.
 */
using Belmera.Common.Events;
using Belmera.Common.Localization;
using Belmera.Game.Level;
using Belmera.Game.LevelObject;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Level
{
    public class ToolTipComponent_Object : MonoBehaviour
    {
        [SerializeField, LocalizationKey] private string nameKey;

        private LevelObject _levelObject;

        void Start()
        {
            SceneSingleton<EventManager>.Instance.AddEventListener<LevelMouseEvent>(OnMouseCheck);
            _levelObject = GetComponent<LevelObject>();
        }

        private void OnDestroy()
        {
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelMouseEvent>(OnMouseCheck);
        }

        void OnMouseCheck(LevelMouseEvent levelMouseEvent)
        {
            // If this object has no LevelObject, the field is null, and events whose target is not
            // a LevelObject also pass this check.
            if ((levelMouseEvent.Target as LevelObject) != _levelObject)
                return;

            if (levelMouseEvent.EventSubtype == LevelMouseEventType.MouseOver)
            {
                SceneSingleton<Tooltip>.Instance.ShowComponent(SceneSingleton<LocalizationManager>.Instance.GetString(nameKey), transform);
            }
            else if (levelMouseEvent.EventSubtype == LevelMouseEventType.MouseOut)
            {
                // Hide is called on any mouse-out for this object, whichever tooltip is showing.
                SceneSingleton<Tooltip>.Instance.Hide();
            }
        }
    }
}
