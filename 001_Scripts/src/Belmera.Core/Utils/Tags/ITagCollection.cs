/*
 * A tag collection is just an enumerable of strings; no members are added.
 */
using System.Collections.Generic;

namespace Belmera.Utils.Tags
{
	public interface ITagCollection : IEnumerable<string>
	{
	}
}
