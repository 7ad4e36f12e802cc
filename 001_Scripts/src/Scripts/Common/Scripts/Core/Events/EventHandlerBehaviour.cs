/*
 * Raises ClearListeners on destroy so that linked subscriptions remove themselves. An override of
 * OnDestroy that skips the base call stops this from happening.
 */
using System;
using UnityEngine;

namespace Belmera.Core.Events
{
    public abstract class EventHandlerBehaviour : MonoBehaviour
    {
        public event Action ClearListeners = delegate { };

        protected virtual void OnDestroy()
        {
            ClearListeners();
            ClearListeners = null;
        }
    }
}
