// Stand-in for the Unity engine: the UI event system; its raycast finds the UI objects the host says are under the pointer,
// and it hands the host's pointer events to the first object up the hierarchy that handles them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        internal static readonly List<GameObject> UiUnderPointer = new List<GameObject>();

        private static EventSystem s_Current;

        public static EventSystem current => s_Current != null ? s_Current : null;

        /// <summary>
        /// Unity queries every raycaster module and sorts the hits, but this stub copies the active
        /// UiUnderPointer entries in list order and sets only gameObject.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (GameObject hit in UiUnderPointer)
            {
                if (hit != null && hit.activeInHierarchy)
                {
                    raycastResults.Add(new RaycastResult { gameObject = hit });
                }
            }
        }

        internal static bool ExecuteHierarchy<T>(GameObject target, Action<T, PointerEventData> execute) where T : IEventSystemHandler
        {
            for (Transform current = target.transform; current != null; current = current.parent)
            {
                T[] handlers = current.GetComponents<Component>().OfType<T>()
                    .Where(handler => !(handler is Behaviour behaviour) || behaviour.isActiveAndEnabled).ToArray();
                if (handlers.Length == 0)
                {
                    continue;
                }
                PointerEventData eventData = new PointerEventData(s_Current) { position = Input.mousePosition };
                foreach (T handler in handlers)
                {
                    execute(handler, eventData);
                }
                return true;
            }
            return false;
        }

        private void OnEnable()
        {
            if (s_Current == null)
            {
                s_Current = this;
            }
        }

        /// <summary>
        /// Unity falls back to another enabled EventSystem here, but this stub leaves current null.
        /// </summary>
        private void OnDisable()
        {
            if (ReferenceEquals(s_Current, this))
            {
                s_Current = null;
            }
        }
    }
}
