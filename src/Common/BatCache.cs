using System;
using System.Collections;

namespace Ixronex.Common
{
	/// <summary>
	/// The Bat's in-memory map of page ids to file offsets; -1 answers a page it does not know.
	/// </summary>
	internal class BatCache
	{
		private Hashtable _offsets;

		internal BatCache()
		{
			_offsets = new Hashtable();
		}

		internal int GetOffset(Guid page)
		{
			object offset = _offsets[page];
			if (offset == null)
				return -1;
			return (int)offset;
		}

		internal void PutOffset(Guid page, int offset)
		{
			_offsets[page] = offset;
		}
	}
}
