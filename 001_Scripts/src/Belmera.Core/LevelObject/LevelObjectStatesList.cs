/*
 * Serializable set of state names with an exact, case-sensitive membership test used by components
 * and triggers.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Belmera.Game.LevelObject
{
	[System.Serializable]
	public class LevelObjectStatesList
	{
		[SerializeField] private List<string> _levelObjectStateNames;

		public bool Contains(string value) => _levelObjectStateNames.Contains(value);
	}
}
