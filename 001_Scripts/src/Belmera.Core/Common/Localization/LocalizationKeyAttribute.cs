/*
 * Declares an empty PropertyAttribute subclass for localization key fields.
 */
using UnityEngine;

namespace Belmera.Common.Localization
{
	public class LocalizationKeyAttribute : PropertyAttribute
	{
	}
}
