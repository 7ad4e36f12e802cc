// Stand-in for the Unity engine: the UI event system; its raycast finds the UI objects the host says are under the pointer.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        internal static readonly List<GameObject> UiUnderPointer = new List<GameObject>();

        private static EventSystem s_Current;

        public static EventSystem current => s_Current != null ? s_Current : null;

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

        private void OnEnable()
        {
            if (s_Current == null)
            {
                s_Current = this;
            }
        }

        private void OnDisable()
        {
            if (ReferenceEquals(s_Current, this))
            {
                s_Current = null;
            }
        }
    }
}
