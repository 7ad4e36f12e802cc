/*
 * A serializable list of tag strings with set checks that ignore order. Contains needs every given
 * tag to be present, so it is true for an empty input. HasIntersection needs at least one, so it
 * is false for an empty input. Equals and GetHashCode both ignore order and duplicates: [A, B, A]
 * equals [B, A], and both hash to hash(A) XOR hash(B).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Belmera.Utils.Tags
{
	[Serializable]
	public class TagCollection : ITagCollection
	{
		[SerializeField] private List<string> _tags = new List<string>();

		public int Count => _tags.Count;

		public bool Contains(IEnumerable<string> tags)
		{
			return tags.All(_tags.Contains);
		}

		public bool HasIntersection(IEnumerable<string> other)
		{
			return other.Any(_tags.Contains);
		}

		public IEnumerator<string> GetEnumerator()
		{
			return _tags.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public override bool Equals(object obj)
		{
			return obj is TagCollection other && new HashSet<string>(_tags).SetEquals(other._tags);
		}

		public override int GetHashCode()
		{
			return _tags.Distinct().Aggregate(0, (hash, tag) => hash ^ tag.GetHashCode());
		}
	}
}
