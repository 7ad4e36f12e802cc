/*
 * Base for events: an enum-style subtype plus a target, both set only by subclasses.
 */
using System;

namespace Belmera.Common.Events
{
	public abstract class BaseEvent<TEventType, TTarget> where TEventType : struct, IConvertible
	{
		public TEventType EventSubtype { get; protected set; }
		public TTarget Target { get; protected set; }
	}
}
