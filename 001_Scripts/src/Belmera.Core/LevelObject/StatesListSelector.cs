/*
 * Inspector attribute marking a field as a state-name picker, optionally naming a sibling property
 * that holds the target GameObject or tags.
 */
using UnityEngine;

namespace Belmera.Game.LevelObject
{
	public class StatesListSelector : PropertyAttribute
	{
		public string GameObjectPropertyName { get; }
		public string TagsPropertyName { get; }

		public StatesListSelector()
		{
		}

		public StatesListSelector(string targetGameObject = null, string tagsPropertyName = null)
		{
			GameObjectPropertyName = targetGameObject;
			TagsPropertyName = tagsPropertyName;
		}
	}
}
