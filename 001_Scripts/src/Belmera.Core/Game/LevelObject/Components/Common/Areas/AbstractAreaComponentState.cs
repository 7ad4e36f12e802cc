/*
 * Serializable state base holding a list of areas, exposed as a read-only sequence.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Common.Areas
{
	[Serializable]
	public abstract class AbstractAreaComponentState : BaseComponentState<AreaComponentStateType>
	{
		[SerializeField] private List<Area> _areas;

		public IEnumerable<Area> Areas => _areas;
	}
}
