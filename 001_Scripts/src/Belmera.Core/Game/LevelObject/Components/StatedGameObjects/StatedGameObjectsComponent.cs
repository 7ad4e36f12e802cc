/*
 * Declares a MonoBehaviour with no members.
 */
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.StatedGameObjects
{
	public class StatedGameObjectsComponent : MonoBehaviour
	{
	}
}
