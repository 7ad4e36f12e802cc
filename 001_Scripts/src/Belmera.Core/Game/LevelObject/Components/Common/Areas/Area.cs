/*
 * Circle in the XY plane offset from its owner's position; z is ignored and the edge counts as
 * inside.
 */
using System;
using UnityEngine;

namespace Belmera.Game.LevelObject.Components.Common.Areas
{
	[Serializable]
	public class Area
	{
		[SerializeField] private Vector2 _center;
		[SerializeField] private float _radius;

		public bool Contains(Transform owner, Vector2 point)
		{
			// Owner at (2,0), center (1,0), radius 1: point (4,0) is at distance 1 and is
			// contained.
			return Vector2.Distance((Vector2)owner.position + _center, point) <= _radius;
		}
	}
}
