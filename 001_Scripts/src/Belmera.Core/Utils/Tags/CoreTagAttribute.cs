/*
 * Marker attribute for Unity property fields; it adds nothing to PropertyAttribute.
 */
using UnityEngine;

namespace Belmera.Utils.Tags
{
	public class CoreTagAttribute : PropertyAttribute
	{
	}
}
