/*
 * Memoizes Animator.StringToHash results per string in a static dictionary, so each string is
 * hashed once. Entries are never removed, and access is not synchronized.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Belmera.Utils.Cache
{
	public static class AnimatorStringsHashesCache
	{
		private static readonly Dictionary<string, int> Hashes = new Dictionary<string, int>();

		public static int GetStringHash(string value)
		{
			if (!Hashes.TryGetValue(value, out int hash))
			{
				hash = Animator.StringToHash(value);
				Hashes.Add(value, hash);
			}
			return hash;
		}
	}
}
