/*
 * Records which visibility areas currently include this object. The HashSet ignores adding an area
 * twice, and removing an absent area does nothing.
 */
using System.Collections.Generic;
using Belmera.Game.LevelObject.Components.VisibilityArea;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Visibility
{
	public class VisibilityComponent : MonoBehaviour
	{
		private readonly HashSet<VisibilityAreaComponent> _areas = new HashSet<VisibilityAreaComponent>();

		public void AddArea(VisibilityAreaComponent area)
		{
			_areas.Add(area);
		}

		public void RemoveArea(VisibilityAreaComponent area)
		{
			_areas.Remove(area);
		}
	}
}
