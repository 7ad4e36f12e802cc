/*
 * Declares an empty PropertyAttribute subclass that carries no data.
 */
using UnityEngine;

namespace Belmera.Common.AnimationBehaviours
{
	public class AnimatorParameterSelectorAttribute : PropertyAttribute
	{
	}
}
