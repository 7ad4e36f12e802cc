/*
 * Asset base whose subclasses create an ITriggerHandler that tracks progress.
 */
using UnityEngine;

namespace Belmera.Common.Triggers
{
	public abstract class BaseTrigger : ScriptableObject
	{
		public abstract ITriggerHandler GetHandler();
	}
}
