/*
 * Static event channel: each closed TDispatcher type has its own shared event, and Dispatch passes
 * the event type and the sending instance to every listener. AddListener links removal to the
 * given handler's ClearListeners, so the listener is dropped when that handler is destroyed.
 */
using System;
using Belmera.Utils;
using UnityEngine;

namespace Belmera.Core.Events
{
    public abstract class EventDispatcherBehaviour<TType, TDispatcher> : EventHandlerBehaviour
        where TType : struct, IConvertible
        where TDispatcher : EventDispatcherBehaviour<TType, TDispatcher>
    {
        public static void AddListener(EventHandlerBehaviour handler, Action<TType, TDispatcher> listener)
        {
            Action += listener;
            handler.ClearListeners += delegate { RemoveListener(listener); };
        }

        public static void RemoveListener(Action<TType, TDispatcher> listener)
        {

            Debug.Log("Remove listener");
            Action -= listener;
        }

        protected void Dispatch(TType type)
        {
            
            Action(type, (TDispatcher)(object)this);
        }
        /// <summary>
        /// The empty default delegate lets Dispatch invoke the event even when it has no listeners.
        /// </summary>
        private static event Action<TType, TDispatcher> Action = delegate { };
    }
}
