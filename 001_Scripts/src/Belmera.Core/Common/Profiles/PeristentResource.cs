/*
 * Serializable pair of a resource name, fixed at construction, and a mutable float count.
 */
using System;

namespace Belmera.Common.Profiles
{
	[Serializable]
	public class PeristentResource
	{
		private string _name;
		private float _count;

		public PeristentResource(string name, float count)
		{
			_name = name;
			_count = count;
		}

		public string Name => _name;

		public float Count
		{
			get => _count;
			set => _count = value;
		}
	}
}
