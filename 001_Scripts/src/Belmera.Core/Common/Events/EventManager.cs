/*
 * Routes events by their compile-time type: each type key holds one multicast delegate with all
 * its listeners, and dispatch invokes only the delegate for the exact TEvent it is called with.
 */
using System;
using System.Collections.Generic;
using Belmera.Utils.Singleton;

namespace Belmera.Common.Events
{
	public class EventManager : ApplicationSingleton<EventManager>
	{
		private readonly Dictionary<Type, Delegate> _listeners = new Dictionary<Type, Delegate>();

		public void AddEventListener<TEvent>(Action<TEvent> listener)
		{
			_listeners.TryGetValue(typeof(TEvent), out Delegate listeners);
			// Combine with a null first argument yields just the new listener; adding the same
			// listener twice makes it run twice per dispatch.
			_listeners[typeof(TEvent)] = Delegate.Combine(listeners, listener);
		}

		public void RemoveEventListener<TEvent>(Action<TEvent> listener)
		{
			if (_listeners.TryGetValue(typeof(TEvent), out Delegate listeners))
			{
				// Removing the last listener stores null, which the null-conditional invoke in
				// DispatchEvent skips.
				_listeners[typeof(TEvent)] = Delegate.Remove(listeners, listener);
			}
		}

		public void DispatchEvent<TEvent>(TEvent baseEvent)
		{
			if (_listeners.TryGetValue(typeof(TEvent), out Delegate listeners))
			{
				(listeners as Action<TEvent>)?.Invoke(baseEvent);
			}
		}
	}
}
