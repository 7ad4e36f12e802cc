/*
 * A serialized test of a float against a stored threshold. Equal and NotEqual use
 * Mathf.Approximately, while the ordered comparisons are exact. Any _comparison that no case
 * matches, GreaterOrEqual included, falls to value >= _value. By enum order, Less is 2 and
 * GreaterOrEqual is 5.
 */
using System;
using UnityEngine;

namespace Belmera.Utils
{
	[Serializable]
	public class ValueComparer
	{
		private enum ComparisonType
		{
			Equal,
			NotEqual,
			Less,
			LessOrEqual,
			Greater,
			GreaterOrEqual
		}

		[SerializeField] private ComparisonType _comparison;
		[SerializeField] private float _value;

		public float Value => _value;

		public bool IsValidValue(float value)
		{
			switch (_comparison)
			{
				case ComparisonType.Equal:
					return Mathf.Approximately(value, _value);
				case ComparisonType.NotEqual:
					return !Mathf.Approximately(value, _value);
				case ComparisonType.Less:
					return value < _value;
				case ComparisonType.LessOrEqual:
					return value <= _value;
				case ComparisonType.Greater:
					return value > _value;
				default:
					return value >= _value;
			}
		}
	}
}
