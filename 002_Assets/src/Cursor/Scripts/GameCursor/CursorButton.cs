/*
 * Reports the pointer entering and leaving this UI element as CursorButtonEvent MouseOver and
 * MouseOut through the scene EventManager. CursorManager listens for these events and swaps the
 * cursor texture.
 */
using Belmera.Common.Events;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.EventSystems;


namespace GameCursor
{
    public class CursorButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public void OnPointerEnter(PointerEventData eventData)
        {
            SceneSingleton<EventManager>.Instance.DispatchEvent(new CursorButtonEvent(CursorButtonEventType.MouseOver, this));
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            SceneSingleton<EventManager>.Instance.DispatchEvent(new CursorButtonEvent(CursorButtonEventType.MouseOut, this));
        }
    }
}
