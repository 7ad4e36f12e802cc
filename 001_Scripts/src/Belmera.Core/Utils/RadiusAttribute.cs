/*
 * PropertyAttribute whose constructor takes the name of a center field.
 */
using UnityEngine;

namespace Belmera.Utils
{
	public class RadiusAttribute : PropertyAttribute
	{
		public RadiusAttribute(string centerFieldName)
		{
		}
	}
}
