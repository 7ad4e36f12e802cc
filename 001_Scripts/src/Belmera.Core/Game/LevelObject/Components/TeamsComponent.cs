/*
 * Declares a MonoBehaviour with no members.
 */
using UnityEngine;

namespace Belmera.Game.LevelObject.Components
{
	public class TeamsComponent : MonoBehaviour
	{
	}
}
