/*
 * Base component with circular areas attached to its transform. It finds affected components by
 * scanning every loaded object of TAffectedComponent and keeping those inside any area of the
 * current state. Update calls OnAreasChanged once after the transform moves while the component is
 * active, and subclasses override the empty hooks.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Common.Areas
{
	public abstract class AbstractAreaComponent<TComponentState, TAffectedComponent> : BaseComponent<TComponentState, AreaComponentStateType>
		where TComponentState : AbstractAreaComponentState
		where TAffectedComponent : Component
	{
		/// <summary>
		/// Evaluated lazily, so each enumeration scans the scene again and reflects current
		/// positions.
		/// </summary>
		protected IEnumerable<TAffectedComponent> AffectedComponents => FindObjectsOfType<TAffectedComponent>()
			.Where(component => CurrentState.Areas.Any(area => area.Contains(transform, component.transform.position)));

		private void Update()
		{
			if (!Active || !transform.hasChanged)
			{
				return;
			}
			// Resetting the flag makes the hook run once per movement, not every frame; the flag
			// is shared with anything else reading it on this transform.
			transform.hasChanged = false;
			OnAreasChanged();
		}

		protected override void ActivateCurrentState()
		{
		}

		protected override void OnActivationComplete()
		{
		}

		protected override void DeactivateCurrentState()
		{
		}

		protected virtual void OnAreasChanged()
		{
		}
	}
}
